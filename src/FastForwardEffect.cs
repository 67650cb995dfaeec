/*
 * Turbo-type effect asset whose speed multiplier defaults to double.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Fast Forward", menuName = "Effects/Fast Forward")]
public class FastForwardEffect : Effect
{
    public override Types Type => Types.Turbo;
    public float SpeedMultiplier = 2;

}
