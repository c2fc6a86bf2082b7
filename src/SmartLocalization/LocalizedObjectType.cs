namespace SmartLocalization
{
	/// <summary>
	/// Various information to choose the localized object type.
	/// You can specify the type of the object you are looking for in this enum.
	/// </summary>
	public enum LocalizedObjectType
	{
		/// <summary>
		/// STRING is zero and the default. Later members count up implicitly, so inserting one
		/// renumbers INVALID.
		/// </summary>
		STRING = 0,
		GAME_OBJECT,
		AUDIO,
		TEXTURE,
		TEXT_ASSET,
		FONT,
		
		// used internaly
		INVALID,
	}
}
