/*
 * Holds the inspector-assigned opponent prefabs; GetOpponentByType returns the first prefab whose
 * type matches, or null if none does.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OpponentDatabase : Singleton<OpponentDatabase>
{
    [SerializeField]
    private List<OpponentController> opponents;

    public OpponentController GetOpponentByType(OpponentType type)
    {
        return opponents.FirstOrDefault(opp => opp.type == type);
    }

    public List<OpponentController> GetAllOpponents()
    {
        return opponents;
    }
}
