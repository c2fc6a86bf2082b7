// Replacement of the LeanTween tween add-on, written from the game's calls: tweens advance every
// frame by Time.deltaTime on a hidden runner object, ease as named, and call their Action when done.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
	easeInCirc,
	easeOutCirc
}

public class LTDescr
{
	private static int lastId;

	internal readonly float time;
	internal readonly Action<float> apply;
	internal readonly UnityEngine.Object target;
	internal float passed;
	internal bool cancelled;
	internal Action onComplete;
	internal Action<bool> setRecursiveAction;
	private Func<float, float> ease = t => t;
	private int legsLeft = 1;
	private bool backwards;

	internal LTDescr(UnityEngine.Object target, float time, Action<float> apply)
	{
		uniqueId = ++lastId;
		this.target = target;
		this.time = time;
		this.apply = apply;
	}

	public int uniqueId { get; private set; }

	/// <summary>
	/// Only two curves exist here: easeInCirc, and circular ease-out for any other value. LeanTween
	/// itself offers many named eases.
	/// </summary>
	public LTDescr setEase(LeanTweenType easeType)
	{
		if (easeType == LeanTweenType.easeInCirc)
			ease = t => 1f - (float)Math.Sqrt(1f - t * t);
		else
			ease = t => (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
		return this;
	}

	public LTDescr setEaseOutQuad() { ease = t => 1f - (1f - t) * (1f - t); return this; }
	public LTDescr setEaseOutCubic() { ease = t => 1f - (float)Math.Pow(1f - t, 3); return this; }
	public LTDescr setEaseOutQuart() { ease = t => 1f - (float)Math.Pow(1f - t, 4); return this; }

	/// <summary>Goes there and back the given number of times; 0 or less loops for ever.</summary>
	public LTDescr setLoopPingPong(int loops) { legsLeft = loops > 0 ? loops * 2 : -1; return this; }

	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	public LTDescr setRecursive(bool useRecursion)
	{
		setRecursiveAction?.Invoke(useRecursion);
		return this;
	}

	/// <summary>Advances the tween; true once it has finished.</summary>
	internal bool Advance(float deltaTime)
	{
		if (!ReferenceEquals(target, null) && target == null)
			return true;
		passed += deltaTime;
		float ratio = time <= 0f ? 1f : Math.Min(passed / time, 1f);
		float eased = ease(backwards ? 1f - ratio : ratio);
		apply?.Invoke(eased);
		if (ratio < 1f)
			return false;
		if (legsLeft != 1)
		{
			if (legsLeft > 0)
				legsLeft--;
			backwards = !backwards;
			passed = 0f;
			return false;
		}
		return true;
	}
}

public class LeanTween : MonoBehaviour
{
	private static readonly List<LTDescr> tweens = new List<LTDescr>();
	private static LeanTween runner;

	private void Update()
	{
		foreach (var tween in tweens.ToArray())
		{
			if (tween.cancelled)
				continue;
			if (tween.Advance(Time.deltaTime) && !tween.cancelled)
			{
				tween.cancelled = true;
				tweens.Remove(tween);
				tween.onComplete?.Invoke();
			}
		}
	}

	private static LTDescr Add(UnityEngine.Object target, float time, Action<float> apply)
	{
		if (runner == null)
		{
			tweens.Clear();
			runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
		}
		var tween = new LTDescr(target, time, apply);
		tweens.Add(tween);
		return tween;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, time, t => callOnUpdate(from + (to - from) * t));
	}

	public static LTDescr delayedCall(float delayTime, Action callback)
	{
		return Add(null, delayTime, null).setOnComplete(callback);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		var from = gameObject.transform.localPosition;
		return Add(gameObject, time, t => gameObject.transform.localPosition = Vector3.Lerp(from, to, t));
	}

	public static LTDescr moveY(RectTransform rectTrans, float to, float time)
	{
		float from = rectTrans.localPosition.y;
		return Add(rectTrans, time, t => {
			var p = rectTrans.localPosition;
			rectTrans.localPosition = new Vector3(p.x, from + (to - from) * t, p.z);
		});
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return scale(gameObject.transform, to, time);
	}

	public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
	{
		return scale((Transform)rectTrans, to, time);
	}

	private static LTDescr scale(Transform transform, Vector3 to, float time)
	{
		var from = transform.localScale;
		return Add(transform, time, t => transform.localScale = Vector3.Lerp(from, to, t));
	}

	/// <summary>Fades the graphic's colour alpha, and its children's unless setRecursive(false).</summary>
	public static LTDescr alpha(RectTransform rectTrans, float to, float time)
	{
		var own = rectTrans.GetComponent<Graphic>();
		float from = own != null ? own.color.a : 1f;
		bool recursive = true;
		var tween = Add(rectTrans, time, t => {
			var graphics = recursive ? Graphics(rectTrans) : new List<Graphic> { own };
			foreach (var graphic in graphics.Where(g => g != null))
			{
				var c = graphic.color;
				graphic.color = new Color(c.r, c.g, c.b, from + (to - from) * t);
			}
		});
		tween.setRecursiveAction = value => recursive = value;
		return tween;
	}

	public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
	{
		float from = canvasGroup.alpha;
		return Add(canvasGroup, time, t => canvasGroup.alpha = from + (to - from) * t);
	}

	public static void cancel(int uniqueId)
	{
		cancel(uniqueId, false);
	}

	public static void cancel(int uniqueId, bool callOnComplete)
	{
		var tween = tweens.FirstOrDefault(d => d.uniqueId == uniqueId);
		if (tween == null)
			return;
		tween.cancelled = true;
		tweens.Remove(tween);
		if (callOnComplete)
			tween.onComplete?.Invoke();
	}

	public static void cancelAll()
	{
		foreach (var tween in tweens)
			tween.cancelled = true;
		tweens.Clear();
	}

	private static List<Graphic> Graphics(Transform root)
	{
		var list = new List<Graphic> { root.GetComponent<Graphic>() };
		foreach (Transform child in root)
			list.AddRange(Graphics(child));
		return list;
	}
}
