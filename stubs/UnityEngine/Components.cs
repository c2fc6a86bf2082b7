// Stand-in for Unity's rendering, animation and audio components. They keep their state and draw
// nothing; what a player would hear is printed.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}

	public enum SpriteMaskInteraction
	{
		None = 0,
		VisibleInsideMask = 1
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public SpriteMaskInteraction maskInteraction { get; set; }
	}

	public class SpriteMask : Renderer
	{
		public Sprite sprite { get; set; }
		public int frontSortingOrder { get; set; }
		public int backSortingOrder { get; set; }
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] positions = new Vector3[0];

		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float widthMultiplier { get; set; } = 1f;

		public int positionCount
		{
			get { return positions.Length; }
			set { System.Array.Resize(ref positions, value); }
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			internal ParticleSystem system;

			public Transform customSimulationSpace
			{
				set { system.simulationSpace = value; }
			}
		}

		internal Transform simulationSpace;
		internal bool playing;

		public MainModule main { get { return new MainModule { system = this }; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Pause only stops here, like Stop. Unity's Pause keeps the particles where they are.
		/// </summary>
		public void Pause() { playing = false; }
	}

	public class Animator : Behaviour
	{
		internal readonly System.Collections.Generic.Dictionary<string, int> integers = new System.Collections.Generic.Dictionary<string, int>();

		public void SetInteger(string name, int value) { integers[name] = value; }
	}

	public class AudioSource : Behaviour
	{
		private bool paused;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			paused = false;
			Engine.Print("[music] start " + (clip != null ? clip.name : "(none)"));
		}

		public void Stop()
		{
			if (isPlaying || paused)
				Engine.Print("[music] stop");
			isPlaying = false;
			paused = false;
		}

		public void Pause()
		{
			if (!isPlaying)
				return;
			isPlaying = false;
			paused = true;
			Engine.Print("[music] pause");
		}

		public void UnPause()
		{
			if (!paused)
				return;
			isPlaying = true;
			paused = false;
			Engine.Print("[music] resume");
		}

		public void PlayOneShot(AudioClip oneShot) { Engine.Print("[sound] " + oneShot.name); }
	}

	public class Canvas : Behaviour
	{
		/// <summary>
		/// Fixed at 1 here. In Unity the scale factor follows the Canvas Scaler and screen size,
		/// and it can be set.
		/// </summary>
		public float scaleFactor { get { return 1f; } }
	}

	public class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
	}

	public class TextGenerationSettings
	{
		internal int fontSize;

		public int resizeTextMinSize { get; internal set; }
	}

	public class TextGenerator
	{
		public int fontSizeUsedForBestFit { get; private set; }

		public void Invalidate() { fontSizeUsedForBestFit = 0; }

		/// <summary>
		/// Lays out nothing: it always succeeds and reports the requested font size as the best-fit
		/// size. Unity's generator picks a size that makes the text fit.
		/// </summary>
		public bool Populate(string str, TextGenerationSettings settings)
		{
			fontSizeUsedForBestFit = settings.fontSize;
			return true;
		}
	}
}
