/// <summary>
/// Apple App Store build settings: sets the build type, platform id, analytics key and the base
/// store link used for rating.
/// </summary>
public class AppleStoreConfig : BuildConfigurator {

	public AppleStoreConfig()
	{
		CurrentBuildType = BuildType.AppleStore;
		Common.PlatformId = "1";
		Common.GoogleAnalyticsApiKey = "GOOGLE_ANALYTICS_ID_APPLE";
		Common.RateUri = "itms-apps://itunes.apple.com/app/id";
	}
}
