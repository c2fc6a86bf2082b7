// Stand-in for Unity's UI (UnityEngine.UI) and event system: graphics, texts and buttons keep their
// state and draw nothing.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class Text : Graphic
	{
		private readonly TextGenerator generator = new TextGenerator();

		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public bool resizeTextForBestFit { get; set; }

		public TextGenerator cachedTextGenerator { get { return generator; } }

		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			return new TextGenerationSettings { fontSize = fontSize, resizeTextMinSize = 10 };
		}
	}

	public class Button : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Mask : Behaviour
	{
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 spacing { get; set; }
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Does nothing here, while Unity's version at once recalculates the layout of the given
		/// root and its children.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public int pixelDragThreshold { get; set; } = 10;
	}
}
