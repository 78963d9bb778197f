/*
 * Keeps one PlayerPrefs key as a bool stored as 1 or 0, takes a default on construction and saves
 * to disk on every Set.
 */
using UnityEngine;

public class PlayerPrefBool
{
    private string playerPrefName;
    private bool playerPrefValue;

    public PlayerPrefBool(string name, bool value)
    {
        playerPrefName = name;
        playerPrefValue = Get();
        // Only a missing key takes the default; a stored false is kept.
        if (!PlayerPrefs.HasKey(playerPrefName))
        {
            playerPrefValue = value;
        }
        // Writing the value back means the key always exists after construction.
        Set(playerPrefValue);
    }

    public void Set(bool value)
    {
        PlayerPrefs.SetInt(playerPrefName, value.BoolToInt());
        PlayerPrefs.Save();
    }

    public bool Get()
    {
        // A missing key reads as 0, and only values above 0 count as true.
        return PlayerPrefs.GetInt(playerPrefName).IntToBool();
    }
}
