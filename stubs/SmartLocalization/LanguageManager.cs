// Replacement of the rest of the SmartLocalization add-on (LanguageManager, SmartCultureInfo): it
// reads the game's strings from Resources/Language.<code>.txt, one "key=value" a line, English
// first, and switches to another language when its file exists.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		internal readonly string languageCode;

		internal SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
	}

	public class LanguageManager : MonoBehaviour
	{
		private const string DefaultLanguage = "en";
		private static LanguageManager instance;
		private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public event ChangeLanguageEventHandler OnChangeLanguage;

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
					instance.Load(DefaultLanguage);
				}
				return instance;
			}
		}

		public static bool HasInstance { get { return instance != null; } }

		public string GetTextValue(string key)
		{
			return texts.TryGetValue(key, out var value) ? value : null;
		}

		public bool HasKey(string key) { return texts.ContainsKey(key); }

		/// <summary>The device culture when a strings file exists for its language, else null.</summary>
		public SmartCultureInfo GetDeviceCultureIfSupported()
		{
			string code = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
			return File.Exists(PathOf(code)) ? new SmartCultureInfo(code) : null;
		}

		public void ChangeLanguage(SmartCultureInfo cultureInfo)
		{
			if (!File.Exists(PathOf(cultureInfo.languageCode)))
				return;
			Load(cultureInfo.languageCode);
			OnChangeLanguage?.Invoke(this);
		}

		private void Load(string languageCode)
		{
			texts.Clear();
			foreach (var line in File.ReadAllLines(PathOf(languageCode)))
			{
				int split = line.IndexOf('=');
				if (split > 0 && !line.StartsWith("#"))
					texts[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim().Replace("\\n", "\n");
			}
		}

		private static string PathOf(string languageCode)
		{
			return Path.Combine(System.AppContext.BaseDirectory, "Resources", "Language." + languageCode + ".txt");
		}
	}
}
