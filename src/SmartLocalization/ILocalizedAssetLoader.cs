using System;
using UnityEngine;

namespace SmartLocalization 
{
	/// <summary>
	/// All LanguageDataObject types that needs to load/preload asset needs to implement this interface.
	/// </summary>
	internal interface ILocalizedAssetLoader 
	{
		/// <summary>
		/// Constrained to UnityEngine.Object, so only Unity assets load through this, not plain
		/// values.
		/// </summary>
		T LoadAsset<T>(string assetKey, string languageCode) where T : UnityEngine.Object;
	}
}
