/// <summary>
/// Amazon store build settings: sets the build type and overrides the platform id.
/// </summary>
public class AmazonConfig : BuildConfigurator {

	public AmazonConfig()
	{
		CurrentBuildType = BuildType.Amazon;
		Common.PlatformId = "3";
	}
}
