/*
 * Singleton that toggles a blocker object and a status label. Activate shows the blocker and the
 * "LOCKED" text; Deactivate hides the blocker and clears the text. In developer builds, Start
 * tints the blocker translucent red and shows the label. Otherwise the blocker is fully
 * transparent and the label is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenLock : Singleton<ScreenLock>
{
	[SerializeField] GameObject blockerImage = null;
	[SerializeField] GameObject bannerImage = null;
	[SerializeField] private Text lockStatusText = null;

    public void Start()
	{
		if(Singleton<BuildSettings>.Instance.DeveloperBuild)
		{
			lockStatusText.gameObject.SetActive(true);
			blockerImage.GetComponent<Image>().color = new Color(1f, 0f, 0f, 0.14f);
		}
		else
		{
			lockStatusText.gameObject.SetActive(false);
			blockerImage.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
		}

		// The fake banner appears only when both DeveloperBuild and ShowFakeAdBanner are set.
		bannerImage.gameObject.SetActive(Singleton<BuildSettings>.Instance.DeveloperBuild	&&
										 Singleton<BuildSettings>.Instance.ShowFakeAdBanner);
	}

	public void Activate()
	{
		blockerImage.SetActive(true);
		lockStatusText.text = "LOCKED";
	}

	public void Deactivate()
	{

		blockerImage.SetActive(false);
		lockStatusText.text = string.Empty;
	}
}
