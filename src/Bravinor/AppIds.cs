/*
 * Enumerates the external apps that IPUCommonModuleImpl.GetAppId maps to string identifiers.
 */
namespace BraviNor
{
	public enum  AppIds
	{
		Facebook,
		Twitter,
		VK,
		Crystalux
	}
}
