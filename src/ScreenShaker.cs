/*
 * Jitters a set of transforms sideways for GameSettings.LoseShakeTime seconds. Its own
 * GameObject's active flag marks a running shake: Shake saves start positions and activates the
 * object, Update offsets every object each frame, and the last frame restores the positions and
 * deactivates the object. RectTransforms are offset in local units. Other transforms are kept as
 * screen points and converted back through Camera.main on every write.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenShaker : MonoBehaviour 
{
	[SerializeField] private Transform[] objectsToShake = null;

	/// <summary>
	/// One saved position per entry of objectsToShake, at the same index. Non-RectTransform entries
	/// hold screen-space points.
	/// </summary>
	private Vector3[] objectsOrigPos;
	private float actualShakeTime;
	private float actualShakeSign = 1;

	public void Shake()
	{
		// Start positions are saved when no shake runs, so a shake called during another one keeps
		// the places that objects return to.
		if (!gameObject.activeSelf)
		{
			objectsOrigPos = new Vector3[objectsToShake.Length];
			SaveOrigins();
		}
		actualShakeTime = 0;
		actualShakeSign = 1f;
		gameObject.SetActive(true);
	}

	private void SaveOrigins()
	{
		for (int i = 0; i < objectsToShake.Length; i++) 
		{
			if(objectsToShake[i] is RectTransform)
			{
				objectsOrigPos[i] = objectsToShake[i].localPosition;
			}
			else
			{
				objectsOrigPos[i] = Camera.main.WorldToScreenPoint(objectsToShake[i].localPosition);
			}
		}
	}

	private void RestoreOrigins()
	{
		for (int i = 0; i < objectsToShake.Length; i++) 
		{
			if(objectsToShake[i] is RectTransform)
			{
				objectsToShake[i].localPosition = objectsOrigPos[i];
			}
			else
			{
				objectsToShake[i].localPosition = Camera.main.ScreenToWorldPoint(objectsOrigPos[i]);
			}
		}
	}

    void Update()
	{
		actualShakeTime += Time.deltaTime;
		// The sign flips every frame, so objects swing to alternate sides of their start from one
		// frame to the next.
		actualShakeSign *= -1f;

		// The amplitude shrinks as the shape function rises. With amplitude 10 and the function at
		// 0.25, the offset is 10 - 2.5 = 7.5, applied with the current sign.
		float shake = GameSettings.LoseShakeAmplitude - GameSettings.LoseShakeAmplitude * GameSettings.LoseShakeFunction(actualShakeTime / GameSettings.LoseShakeTime);
		shake *= actualShakeSign;

		for (int i = 0; i < objectsToShake.Length; i++) 
		{
			if(objectsToShake[i] is RectTransform)
			{
				objectsToShake[i].localPosition = new Vector3(objectsOrigPos[i].x + shake, objectsOrigPos[i].y, objectsOrigPos[i].z);
			}
			else
			{
				objectsToShake[i].localPosition = Camera.main.ScreenToWorldPoint(new Vector3(objectsOrigPos[i].x + shake, objectsOrigPos[i].y, objectsOrigPos[i].z));
			}
		}

		// The final frame still applies an offset; RestoreOrigins then puts every object back on
		// its saved position before the object deactivates.
		if(actualShakeTime >= GameSettings.LoseShakeTime)
		{
			RestoreOrigins();
			gameObject.SetActive(false);
		}
	}
}
