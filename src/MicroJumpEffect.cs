/*
 * MicroJump-type effect asset whose jump multiplier defaults to half.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Micro Jump", menuName = "Effects/Micro Jump")]
public class MicroJumpEffect : Effect
{
    public override Types Type => Types.MicroJump;
    public float JumpMultiplier = 0.5f;
}
