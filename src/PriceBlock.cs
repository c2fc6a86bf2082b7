/*
 * Shows a price as text, then rebuilds its own layout at once so its size fits the new text in the
 * same frame.
 */
using UnityEngine;
using UnityEngine.UI;
	
public class PriceBlock : MonoBehaviour
{
	[SerializeField] private  Image CoinImage = null;
	[SerializeField] private Text PriceText = null;

	public void SetPrice(int price)
	{
		PriceText.text = price.ToString();
		LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform);
	}
}
