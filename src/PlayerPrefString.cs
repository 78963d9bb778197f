/*
 * Keeps one PlayerPrefs string key, supplies a default when the stored value is empty and saves
 * after every Set.
 */
using UnityEngine;

public class PlayerPrefString
{
    private string playerPrefName;
    private string playerPrefValue;

    public PlayerPrefString(string name, string value)
    {
        playerPrefName = name;
        playerPrefValue = Get();
        // A missing key reads as an empty string, so a stored empty value is also replaced by the
        // default.
        if (playerPrefValue == string.Empty)
        {
            playerPrefValue = value;
        }
        Set(playerPrefValue);
    }

    public void Set(string value)
    {
        PlayerPrefs.SetString(playerPrefName, value);
        PlayerPrefs.Save();
    }

    public string Get()
    {
        return PlayerPrefs.GetString(playerPrefName);
    }
}
