/*
 * Keeps a Unity Text component showing the LanguageManager value for localizedKey: Start finds the
 * Text, subscribes to language changes and fills it, and OnDestroy unsubscribes.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{
		private Text textObject;
		public string localizedKey = "INSERT_KEY_HERE";
		
		void Start ()
		{
			this.textObject = base.GetComponent<Text>();
			LanguageManager instance = LanguageManager.Instance;
			instance.OnChangeLanguage += new ChangeLanguageEventHandler(OnChangeLanguage);
			// Calling the handler right after subscribing sets the text at once instead of waiting
			// for a language change.
			this.OnChangeLanguage(instance);
		}
		
		void OnDestroy ()
		{
			if (LanguageManager.HasInstance) {
				LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(OnChangeLanguage);
			}
		}
		
		void OnChangeLanguage (LanguageManager languageManager)
		{
			this.textObject.text = LanguageManager.Instance.GetTextValue(this.localizedKey);
		}
	}
}
