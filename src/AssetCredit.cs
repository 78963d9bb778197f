/*
 * Serializable entry that groups credit UI elements with the site they refer to.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssetCredit
{
    public List<RectTransform> creditObjects;
    public string site;
}
