using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementDatabase : Singleton<AchievementDatabase>
{
    [SerializeField]
    private List<Achievement> achievements;

    public List<Achievement> GetAllAchievements()
    {
        // A new list for each player; the achievements in it hold no progress of their own.
        return achievements.ToList();
    }
}
