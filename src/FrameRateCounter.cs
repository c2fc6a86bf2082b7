/*
 * Shows frames per second as bold cyan text in the top-left corner while the build settings enable
 * ShowFPS. Update counts frames and subtracts elapsed time until the interval runs out, then
 * stores the average rate. OnGUI draws that rate truncated to an integer.
 */
using UnityEngine;

public class FrameRateCounter: MonoBehaviour {
  public static FrameRateCounter inst;

  // How often should the number update?
  public float updateInterval = 0.5f;

  // Accumulated time during sample period
  private float _timeLeft;

  // Frame rate
  private float _fps;

  private GUIStyle style2;

  // Rectangle for label
  private Rect rect;

  // Sample counter
  private int frameCounter;

  private void Start() {
    inst = this;
    Init();
  }

  public void Init() {
    _timeLeft = updateInterval;
    frameCounter = 0;

    // The font is 8 percent of screen height, for example 86 pixels on a 1080-pixel screen.
    var fontSize = (int) (Screen.height* 0.08f);

    rect  = new Rect(0, 0, Screen.width, fontSize);

    style2 = new GUIStyle();
    style2.alignment = TextAnchor.UpperLeft;
    style2.fontSize = fontSize;
    style2.fontStyle = FontStyle.Bold;
    style2.normal.textColor = Color.cyan;
  }

  private void Update() {
    if (Singleton<BuildSettings>.Instance == null || !Singleton<BuildSettings>.Instance.ShowFPS) return;
    _timeLeft -= Time.deltaTime;
    frameCounter++;

    if (_timeLeft <= 0f) {
      // Elapsed time is the interval plus the overshoot. For example, a 0.5 s interval, _timeLeft
      // of -0.02 and 26 frames give 26 / 0.52 = 50 fps.
      _fps = 1f / ((updateInterval - _timeLeft) / frameCounter);
      _timeLeft = updateInterval;
      frameCounter = 0;
    }
  }

  private void OnGUI() {
    if (Singleton<BuildSettings>.Instance == null || !Singleton<BuildSettings>.Instance.ShowFPS) return;
    GUI.Label(rect, ((int) _fps).ToString(), style2);
  }
}
