using UnityEngine;
using System.Runtime.InteropServices;

namespace BraviNor {
  /// <summary>
  /// The iOS common PU module which initializes the managing of all PU modules.
  /// </summary>
  public class PUCommonModuleImpliOS: IPUCommonModuleImpl {
    /// <summary>
    /// "__Internal" binds these to native functions linked into the app binary, so they resolve
    /// only in an iOS build.
    /// </summary>
    [DllImport("__Internal")]
    private static extern string iosGetAppVersion();

    [DllImport("__Internal")]
    private static extern string iosGetDeviceLocale();

    [DllImport("__Internal")]
    private static extern bool iosIsAppInstalled(string appId);

    public string GetAppVersionString() {
      return iosGetAppVersion();
    }

    public string GetDeviceLocale() {
      // Hyphens become underscores to match the Android format, for example en-US becomes en_US.
      return iosGetDeviceLocale().Replace("-", "_");
    }

    public void OpenAppPageInStore(string appUri) {
      Application.OpenURL(appUri);
    }

    public void OpenMailClient(string recepient, string subject) {
      Application.OpenURL(string.Format("mailto:{0}?subject={1}&body=", recepient, WWW.EscapeURL(subject).Replace("+", "%20")));
    }

    /// <summary>
    /// Checks whether an application with the specified ID (usually domain-based, like: com.companyname.app) is installed on the system.
    /// </summary>
    /// <returns><c>true</c>, if app installed, <c>false</c> otherwise.</returns>
    /// <param name="appId">The application Id in form of a domain name, eg. com.companyname.app</param>
    public bool IsAppInstalled(string appId) {
      return iosIsAppInstalled(appId);
    }

    public string GetAppId(AppIds appId) {
      switch(appId) {
        case AppIds.Facebook:
          // On iOS these are URL schemes rather than package names. Crystalux has no case here and
          // gives null.
          return "fb://";
        case AppIds.Twitter:
          return "twitter://";
        case AppIds.VK:
          return "vk://";
        default:
          return null;
      }
    }
  }
}
