/*
 * Lets a string key call Localize() to get LanguageManager.Instance's text value for it.
 */
using UnityEngine;

public static class StringExtensions
{
	public static string Localize(this string key)
	{
		return SmartLocalization.LanguageManager.Instance.GetTextValue(key);
	}
}
