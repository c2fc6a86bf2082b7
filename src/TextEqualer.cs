/*
 * Gives a group of Text components one shared font size. Each active text is laid out with best
 * fit to get the size it would pick, and the smallest size is taken. Best fit is then switched off
 * and that size is applied to every active text. This runs in Awake, and again on the next Update
 * after EqualTexts clears the equaled flag. Inactive texts are skipped in every pass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextEqualer : MonoBehaviour 
{
	public List<Text> Texts = null;

	private bool equaled = false;

	public void EqualTexts()
	{
		equaled = false;
	}

	void Awake()
	{
		InternalEqualTexts();
	}
	
	private void InternalEqualTexts()
	{
		equaled = true;

		foreach(Text text in Texts)
		{
			if(!text.gameObject.activeSelf)
				continue;

			text.resizeTextForBestFit = true;
			text.cachedTextGenerator.Invalidate();
			Vector2 extents = (text.transform as RectTransform).rect.size;
			var settings = text.GetGenerationSettings(extents);
			text.cachedTextGenerator.Populate(text.text, settings);
		}

		int minSize = int.MaxValue;
		int maxMinSize = 0;

		foreach(Text text in Texts)
		{
			if(!text.gameObject.activeSelf)
				continue;

			// A best-fit size of 0 is skipped, so it cannot become the minimum.
			if(text.cachedTextGenerator.fontSizeUsedForBestFit != 0 && text.cachedTextGenerator.fontSizeUsedForBestFit < minSize)
			{
				minSize = text.cachedTextGenerator.fontSizeUsedForBestFit;
			}

			if(maxMinSize < text.GetGenerationSettings(text.rectTransform.rect.size).resizeTextMinSize)
			{
				maxMinSize = text.GetGenerationSettings(text.rectTransform.rect.size).resizeTextMinSize;
			}
		}

		// Divides by the canvas scale factor and truncates. For example, 48 at scale 1.5 gives 32.
		minSize = (int)(minSize / GetComponentInParent<Canvas>().scaleFactor);

		// The result never drops below the largest resizeTextMinSize among the active texts.
		if (minSize < maxMinSize)
		{
			minSize = maxMinSize;
		}

		foreach(Text text in Texts)
		{
			if(!text.gameObject.activeSelf)
				continue;

			text.resizeTextForBestFit = false;
			text.fontSize = minSize;
		}
	}

	void Update()
	{
		if(equaled)
			return;
		
		InternalEqualTexts();
	}
}
