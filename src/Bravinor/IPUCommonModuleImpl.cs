/*
 * Platform contract for app version, locale, store page, mail client, installed-app checks and
 * AppIds lookup.
 */
namespace BraviNor
{
	public interface IPUCommonModuleImpl
	{
		string GetAppVersionString();

		string GetDeviceLocale();

		void OpenAppPageInStore(string appUri);

		void OpenMailClient(string recepient, string subject);

		bool IsAppInstalled(string appId);

		string GetAppId(AppIds appId);
	}
}
