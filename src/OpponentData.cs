/*
 * Asset template whose GetCopy hands out separate Opponent instances, so changes to a copy leave
 * the stored stats unchanged.
 */
using UnityEngine;

public class OpponentData : ScriptableObject {
	public OpponentType					type;

	[SerializeField]
	public Opponent						opponent;

    public Opponent GetCopy()
    {
        return Opponent.Copy(opponent);
    }
}
