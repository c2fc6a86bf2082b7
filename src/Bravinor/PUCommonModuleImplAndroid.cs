/*
 * Supplies the Android versions of the common module operations by calling Java APIs through
 * Unity's JNI bridge. The app version comes from the current activity's package info, the locale
 * from the default Java locale, and installed-app checks from the package manager's launch intent
 * lookup. Store pages and mail composition both go through Application.OpenURL. The two private
 * helpers look up the current activity from the Unity player class on every call, so nothing is
 * cached between calls.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace BraviNor {
  /// <summary>
  /// The Android common PU module which initializes the managing of all PU modules.
  /// </summary>
  public class PUCommonModuleImplAndroid: IPUCommonModuleImpl {
    public string GetAppVersionString() {
      // Reads the versionName field of the PackageInfo object built by GetAndroidPackageInfo.
      string versionString = GetAndroidPackageInfo().Get<string>("versionName");
      return versionString;
    }

    public string GetDeviceLocale() {
      AndroidJavaClass javaLocaleClass = new AndroidJavaClass("java/util/Locale");
      AndroidJavaObject javaLocale = javaLocaleClass.CallStatic<AndroidJavaObject>("getDefault");
      string locale = javaLocale.Call<string>("toString");
      // Hyphens become underscores, so a value such as en-GB is returned as en_GB.
      return locale.Replace("-", "_");
    }

    public void OpenAppPageInStore(string appUri) {
      Application.OpenURL(appUri);
    }

    public void OpenMailClient(string recepient, string subject) {
      // EscapeURL turns spaces into plus signs, which are then replaced with %20, so "Hi there"
      // becomes Hi%20there. The recipient is inserted unescaped and the body is left empty.
      Application.OpenURL(string.Format("mailto:{0}?subject={1}&body=", recepient, WWW.EscapeURL(subject).Replace("+", "%20")));
    }

    /// <summary>
    /// Checks whether an application with the specified ID (usually domain-based, like: com.companyname.app) is installed on the system.
    /// </summary>
    /// <returns><c>true</c>, if app installed, <c>false</c> otherwise.</returns>
    /// <param name="appId">The application Id in form of a domain name, eg. com.companyname.app</param>
    public bool IsAppInstalled(string appId) {
      AndroidJavaObject packageManager = GetAndroidPackageManager();
      AndroidJavaObject intent = null;
      try {
        // getLaunchIntentForPackage gives null for a package that is absent or has no launcher
        // entry. Any exception from the call is swallowed and leaves intent null, so the method
        // reports false.
        intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", appId);
      } catch (System.Exception) {
      }
      // A Java null can come back as a wrapper object, so the raw pointer is checked as well as
      // the managed reference.
      return (intent != null && intent.GetRawObject() != System.IntPtr.Zero);
    }

    /// <summary>
    /// Returns Android package names for the listed apps and null for any other value.
    /// </summary>
    public string GetAppId(AppIds appId) {
      switch(appId) {
        case AppIds.Facebook:
          return "com.facebook.katana";
        case AppIds.Twitter:
          return "com.twitter.android";
        case AppIds.VK:
          return "com.vkontakte.android";
        case AppIds.Crystalux:
          return "com.bravinor.hex";
        default:
          return null;
      }
    }

    private AndroidJavaObject GetAndroidPackageManager() {
      AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");

      return packageManager;
    }

    private AndroidJavaObject GetAndroidPackageInfo() {
      AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
      string packageName = activity.Call<string>("getPackageName");
      // Flags 0 requests the basic package info with no optional sections.
      AndroidJavaObject packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 0);

      return packageInfo;
    }
  }
}
