/*
 * Behaviour holding a Difficulty value behind virtual accessors, plus a flag that tells subclasses
 * whether to apply it.
 */
using UnityEngine;

public class IDifficulty : MonoBehaviour
{
    public Difficulty Difficulty;
    public bool UseDifficulty;

    public virtual void SetDifficulty(Difficulty diff)
    {
        Difficulty = diff;
    }

    public virtual Difficulty GetDifficulty()
    {
        return Difficulty;
    }
}
