// The host's part of the Unity player: it loads the scene, runs frames at 1/60 s of game time and
// turns the player's typed commands into input, button clicks and application messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One session per run. Each command runs at once and advances game time only where it runs frames.
/// </summary>
public class Session
{
	/// <summary>
	/// 60 frames per second of game time.
	/// </summary>
	public const float FrameTime = 1f / 60f;

	/// <summary>The buttons wired to a handler that the game switches off at times.</summary>
	private static readonly Dictionary<string, string> Buttons = new Dictionary<string, string> {
		{ "StaticTutorialPopup.OnCloseClicked", "CloseButton" }, { "TutorialManager.OnOverlayClicked", "TutorialButton" },
		{ "ContinueGamePopup.OnCloseClicked", "Background" }, { "RecordPopup.OnCloseClicked", "Background" },
		{ "TaskCompletedPopup.OnCloseClicked", "Background" }, { "MissionCompletedPopup.OnCloseClicked", "Background" },
		{ "DailyRewardPopup.OnCloseClicked", "BackCloseButton" }
	};

	public bool Running { get; private set; } = true;

	public Session(string prefsPath, int seed, bool developerBuild)
	{
		// The engine is reset before the scene is built, and one frame runs before the first
		// command is read.
		Engine.Reset(prefsPath, seed);
		Scene.Build(developerBuild).SetActive(true);
		Frame();
	}

	public void Frame()
	{
		Engine.Frame(FrameTime);
		// Checked after each frame, so a quit requested during the frame ends the session.
		CheckQuit();
	}

	/// <summary>
	/// Rounds to whole frames: 0.5 s gives 30 frames, and 0.005 s rounds to 0, so nothing runs. It
	/// stops early once the game has quit.
	/// </summary>
	public void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && Running; i--)
			Frame();
	}

	/// <summary>Runs one typed command; false once the game has quit.</summary>
	public bool Execute(string line)
	{
		var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and any line after quitting do nothing.
		if (words.Length == 0 || !Running)
			return Running;
		switch (words[0])
		{
			case "wait":
				// The invariant culture makes "0.5" parse the same in every locale.
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "tap":
				// Tap and back each run one frame so the game sees the input.
				Engine.Tap();
				Frame();
				break;
			case "back":
				Engine.PressKey(KeyCode.Escape);
				Frame();
				break;
			case "click":
				// A click runs no frame. The handler runs directly, and only a quit request is
				// checked.
				Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
				CheckQuit();
				break;
			case "show":
				Engine.Out.Write(Show());
				break;
			case "pause":
				Engine.SendApplicationPause(true);
				break;
			case "resume":
				Engine.SendApplicationPause(false);
				break;
			case "quit":
				Quit();
				break;
			default:
				Engine.Out.WriteLine("unknown command: " + words[0]);
				break;
		}
		return Running;
	}

	public void Quit()
	{
		// Repeat calls do nothing, so Main's final Quit after a typed quit prints "[quit]" only
		// once.
		if (!Running)
			return;
		Running = false;
		Engine.SendApplicationQuit();
		Engine.Out.WriteLine("[quit]");
	}

	private void CheckQuit()
	{
		if (Engine.QuitRequested)
			Quit();
	}

	/// <summary>Does what a button does: calls Type.Method on the Nth active object of Type.</summary>
	private void Click(string target, int n)
	{
		// While the blocker is active, every click is refused, just as the lock stops real
		// touches.
		var blocker = (GameObject)Scene.Get(Singleton<ScreenLock>.Instance, "blockerImage");
		if (blocker.activeSelf)
		{
			Engine.Out.WriteLine("(the screen is locked)");
			return;
		}
		int dot = target.LastIndexOf('.');
		// The split is at the last dot, so "Bravinor.MainScreen.X" matches by full type name.
		string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
		// Components on active objects in engine order; n counts from 1.
		var objects = Engine.Objects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components.Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName)).ToList();
		if (objects.Count < n)
		{
			Engine.Out.WriteLine("no active " + typeName + " " + n);
			return;
		}
		var component = objects[n - 1];
		// For listed handlers, the click is refused unless the wired button is active, enabled and
		// interactable, which covers the Background buttons Scene disables.
		if (Buttons.TryGetValue(component.GetType().Name + "." + methodName, out var buttonField))
		{
			var button = ((Component)Scene.Get(component, buttonField)).GetComponent<Button>();
			if (!button.gameObject.activeInHierarchy || !button.enabled || !button.interactable)
			{
				Engine.Out.WriteLine("(the button is disabled)");
				return;
			}
		}
		// The first instance method with that name, of any visibility.
		var method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName);
		if (method == null)
		{
			Engine.Out.WriteLine("no method " + target);
			return;
		}
		// Each parameter gets its default value if it has one, otherwise zero for value types and
		// null for references.
		var arguments = method.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
		try
		{
			var result = method.Invoke(component, arguments);
			// A returned coroutine runs to its end within the click, with no frames between its
			// steps.
			if (result is IEnumerator coroutine)
				while (coroutine.MoveNext()) { }
		}
		catch (TargetInvocationException e)
		{
			// Exceptions thrown by the handler are reported and do not stop the session.
			Engine.Report(target, e.InnerException);
		}
	}

	/// <summary>The screen as a player sees it: screen, popups, texts, labels and the game field.</summary>
	public string Show()
	{
		var sb = new StringBuilder();
		var view = Singleton<ViewManager>.Instance;
		sb.AppendLine("== screen: " + (view.CurrentScreen != null ? view.CurrentScreen.GetType().Name : "none"));
		var popups = Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BasePopup>()).Where(p => p != null).Select(p => p.GetType().Name).ToList();
		if (popups.Count > 0)
			sb.AppendLine("popups: " + string.Join(", ", popups));
		foreach (var shown in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(c => c is BaseScreen || c is BasePopup))
		{
			// Only fields declared in classes outside the UnityEngine namespace are considered.
			var fields = shown.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.DeclaringType.Namespace != "UnityEngine");
			// Lists active GameObject fields other than UIScreen, then active Images with a
			// sprite, each shown as name(sprite).
			var marks = fields.Where(f => f.Name != "UIScreen" && f.GetValue(shown) is GameObject g && g != null && g.activeInHierarchy).Select(f => f.Name)
				.Concat(fields.Where(f => f.GetValue(shown) is Image i && i != null && i.gameObject.activeInHierarchy && i.sprite != null).Select(f => f.Name + "(" + ((Image)f.GetValue(shown)).sprite.name + ")")).ToList();
			if (marks.Count > 0)
				sb.AppendLine(shown.GetType().Name + " shows: " + string.Join(", ", marks));
		}
		foreach (var text in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null && !string.IsNullOrEmpty(t.text)))
			sb.AppendLine("  " + Path(text.transform) + ": " + text.text.Replace("\n", " / "));
		// Scene starts every shaker inactive, so an active one means a shake is running.
		if (Engine.Objects.Any(o => o.activeInHierarchy && o.GetComponent<ScreenShaker>() != null))
			sb.AppendLine("(the screen shakes)");
		foreach (var label in Engine.Labels)
			sb.AppendLine("label: " + label);
		var game = Singleton<GameManager>.Instance;
		var rings = (List<Ring>)Scene.Get(game, "rings");
		// Game details appear only on the game screen once rings exist.
		if (view.CurrentScreen is GameScreen && rings.Count > 0)
		{
			sb.AppendLine("game: " + game.GameState + ", score " + game.PlayerScore + ", coins " + game.PlayerCollectedCoinsFinal
				+ (GameManager.LevelSettings.LimitedTime ? ", time " + Math.Ceiling(game.LevelTimer) : ""));
			foreach (var ring in rings.Where(r => r != null && r.gameObject.activeSelf))
			{
				// Lists objects that belong to this ring, leaving out the player and fake players.
				var objects = ring.GetRingObjects().Where(o => o.ParentRing == ring && !(o is AbstractPlayer) && !(o is FakePlayer));
				sb.AppendLine("  ring " + ring.IndexFromStart + (ring.IsFinalRing ? " (final)" : "") + ": "
					+ string.Join(", ", objects.Select(Describe)));
			}
			if (game.Player != null && game.Player.ParentRing != null)
				sb.AppendLine("  player " + game.Player.PlayerId + ": ring " + game.Player.ParentRing.IndexFromStart + ", " + game.Player.RingRadiusType
					+ " side, angle " + Math.Round(game.Player.AnglePosition) + (game.Player.IsGodMode ? ", god mode" : ""));
		}
		return sb.ToString();
	}

	private static string Describe(RingObject o)
	{
		string where = o.RingRadiusType + " " + Math.Round(o.AnglePosition);
		if (o is Hole hole)
			return "hole " + where + (hole.HoleForFinal ? " final" : "") + " open " + Math.Round(hole.OpenPercent * 100) + "%";
		return o.GetType().Name + " " + where;
	}

	private static string Path(Transform t)
	{
		// Prefixes the nearest screen or popup above the text, e.g. "MainScreen/PlayLabel"; with
		// none, only the object's name is shown.
		for (var p = t.parent; p != null; p = p.parent)
		{
			var owner = (MonoBehaviour)p.GetComponent<BaseScreen>() ?? p.GetComponent<BasePopup>();
			if (owner != null)
				return owner.GetType().Name + "/" + t.gameObject.name;
		}
		return t.gameObject.name;
	}
}
