/*
 * Serializable pairing of a drop level with the item names that level can yield.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DropClass
{
    public DropLevel level;
    public List<string> itemNames;
}
