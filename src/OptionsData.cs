/// <summary>
/// Holds the music and effects volumes as 0–1 fractions and stores them in player prefs as whole
/// percents, truncated: 0.456 saves as 45.
/// </summary>
public static class OptionsData
{
	public static float musicVolume = 1f;
	public static float effectsVolume = 0.6f;

	public static void GetSavedOptions()
	{
		musicVolume = new PlayerPrefInt("OPT_MUSIC_VOLUME", 100).Get() / 100f;
		effectsVolume = new PlayerPrefInt("OPT_EFFECTS_VOLUME", 60).Get() / 100f;
	}

	public static void SaveOptions()
	{
		new PlayerPrefInt("OPT_MUSIC_VOLUME", 100).Set((int) (musicVolume * 100));
		new PlayerPrefInt("OPT_EFFECTS_VOLUME", 60).Set((int) (effectsVolume * 100));
	}
}
