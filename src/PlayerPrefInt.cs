/*
 * Keeps one PlayerPrefs int key, fills in a default on first use and saves to disk after every
 * Set.
 */
using UnityEngine;

public class PlayerPrefInt
{
    private string playerPrefName;
    private int playerPrefValue;

    public PlayerPrefInt(string name, int value)
    {
        playerPrefName = name;
        playerPrefValue = Get();
        // Only a missing key takes the default; a stored 0 is kept.
        if (!PlayerPrefs.HasKey(playerPrefName))
        {
            playerPrefValue = value;
        }
        // Writing the value back ensures the key exists afterwards.
        Set(playerPrefValue);
    }

    public void Set(int value)
    {
        PlayerPrefs.SetInt(playerPrefName, value);
        PlayerPrefs.Save();
    }

    public int Get()
    {
        return PlayerPrefs.GetInt(playerPrefName);
    }
}
