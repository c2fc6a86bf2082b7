/*
 * Holds per-store build settings behind a lazily created singleton. The base constructor builds
 * default CommonSettings and AdsSettings. Each store subclass constructor then overwrites the
 * fields that differ for its store.
 */
using UnityEngine;

public class BuildConfigurator {

	public enum BuildType {
		GooglePlay,
		AppleStore,
		Amazon
	}

	public class CommonSettings {
		/// <summary>
		/// These defaults apply to any store subclass that doesn't override them. GooglePlayConfig
		/// builds its rate link from BundleId.
		/// </summary>
		public string PlatformId = "2";
		public string BundleId = "com.bravinor.circle";

		public bool GoogleAnalyticsEnabled = true;
		public string GoogleAnalyticsApiKey = "GOOGLE_ANALYTICS_ID_DEFAULT";


		public string RateUri = string.Empty;
	}

	public class AdsSettings {
		
	}

	private static BuildConfigurator instance;

	public BuildType CurrentBuildType { get; protected set; }
	public CommonSettings Common { get; protected set; }
	public AdsSettings Ads { get; protected set; }
	private static object _lock = new object();
	

	protected BuildConfigurator()
	{
		Common = new CommonSettings();
		Ads = new AdsSettings();
	}

	private static BuildConfigurator createConfigurator()
	{
		// The switch is over the constant GooglePlay, so it returns GooglePlayConfig. The other
		// cases are reached only if that constant is changed.
		switch (BuildConfigurator.BuildType.GooglePlay) {
		case BuildType.AppleStore:
			return new AppleStoreConfig();
		case BuildType.Amazon:
			return new AmazonConfig();
		case BuildType.GooglePlay:
		default:
			return new GooglePlayConfig();
		}
	}

	public static BuildConfigurator Instance {
		get {
			// Lock makes concurrent first reads create just one configurator.
			lock (_lock) {
				if (instance == null) {
					instance = createConfigurator();
				}
				
				return instance;
			}
		}
	}
}
