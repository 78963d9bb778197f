/*
 * Serializable credits entry pairing an animated title text with a site and a button.
 */
using UnityEngine;
using UnityEngine.UI;
using ixdetix.UI;

[System.Serializable]
public class TeamCreditsTitle
{
	public AnimatedText text;
	public string site;
    public Button button;
}
