/// <summary>
/// Google Play build settings: keeps the default platform id and builds a market rate link from
/// BundleId.
/// </summary>
public class GooglePlayConfig : BuildConfigurator {

	public GooglePlayConfig()
	{
		CurrentBuildType = BuildType.GooglePlay;
		Common.RateUri = "market://details?id=" + Common.BundleId;
	}
}
