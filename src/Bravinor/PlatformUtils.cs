using UnityEngine;

namespace BraviNor {
  /// <summary>
  /// Gives the PU modules of the platform the application runs on: Android has the common and the
  /// notifications module, iOS the common module only.
  /// </summary>
  public static class PlatformUtils {
    public static IPUCommonModuleImpl Common { get; private set; }

    public static IPUNotificationsModuleImpl Notifications { get; private set; }

    static PlatformUtils() {
      if (Application.platform == RuntimePlatform.Android) {
        Common = new PUCommonModuleImplAndroid();
        Notifications = new PUNotificationsModuleImplAndroid();
      } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
        Common = new PUCommonModuleImpliOS();
      }
    }
  }
}
