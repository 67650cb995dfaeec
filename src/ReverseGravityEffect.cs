/*
 * ReverseGravity-type effect asset with no settings beyond the shared ones.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Reverse Gravity Effect", menuName = "Effects/Reverse Gravity")]
public class ReverseGravityEffect : Effect
{
    public override Types Type => Types.ReverseGravity;
}
