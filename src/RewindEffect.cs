/*
 * Slow-type effect asset whose speed multiplier defaults to -0.25.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Rewind", menuName = "Effects/Rewind")]
public class RewindEffect : Effect
{
    public override Types Type => Types.Slow;
    public float SpeedMultiplier = -0.25f;
}
