/*
 * Asset listing each level number with its XP condition; looking up a level number missing from
 * the list returns 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelData : ScriptableObject
{
    public List<Level> levels;
	
    public int GetCondition(int levelNo)
    {
        Level level = levels.FirstOrDefault(lvl => lvl.no == levelNo);
        return level != null ? level.condition : 1;
    }

    [System.Serializable]
    public class Level
    {
        public int no;
        public int condition;
    }
}
