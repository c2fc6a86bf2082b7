/*
 * Inspector-set flags for developer builds and debug features: FPS display, fake ad banner,
 * unlocked missions, unlocked hell mode and statistics collection.
 */
using UnityEngine;

public class BuildSettings : Singleton<BuildSettings>
{
    [Header("DEVELOPER BUILD")]
    public bool DeveloperBuild = false;

    [Header("SPECIAL DEV SETTINGS")]
    public bool ShowFPS = false;
    public bool ShowFakeAdBanner = false;

    public bool MissionsUnlocked = false;
    
    [Header ("HELL SETTINGS")]
	public bool HellUnlocked = false;

	[Header ("STATISTICS COLLECTION")]
	public bool StatisticsCollection = false;
    
}
