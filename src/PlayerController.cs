/*
 * Turns a touch into a player jump: only the first touch is read, and only its Began phase asks
 * GameManager for a jump while the game is playing.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    private void Start()
    {
        // With multi-touch off, touches[0] is the only touch to handle.
        Input.multiTouchEnabled = false;
    }

    private void PerformMainAction()
    {
        if (Singleton<GameManager>.Instance.GameState == GameState.Playing)
        {
            Singleton<GameManager>.Instance.PlayerJump(false);
        }
    }

	private void Update()
	{
        if (Input.touchCount == 0)
        {
            return;
        }
        Touch currentTouch = Input.touches[0];

        HandleSimpleControls(currentTouch);
    }

    private void HandleSimpleControls(Touch currentTouch)
    {
        if (currentTouch.phase == TouchPhase.Began)
        {
            PerformMainAction();
        }
    }

    private void HandleEditorInput()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The Space key triggers the same action as a tap.
            PerformMainAction();
        }
    }
}
