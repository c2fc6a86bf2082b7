/*
 * Callback signature for LanguageManager.OnChangeLanguage, receiving a LanguageManager.
 */
namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);
}
