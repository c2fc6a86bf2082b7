/*
 * Multiplies the EventSystem's drag threshold by the canvas scale factor once, in Awake. For
 * example, 5 at scale 1.5 truncates to 7.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdFix : MonoBehaviour
{
	[SerializeField] private EventSystem myEventSystem;
	[SerializeField] private Canvas myCanvas;

    void Awake () 
	{
		myEventSystem.pixelDragThreshold = (int)(myEventSystem.pixelDragThreshold * myCanvas.scaleFactor);
	}
}
