/*
 * Effect asset of type Dizzy that carries a rotation speed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Dizzy", menuName = "Effects/Dizzy")]
public class DizzyEffect : Effect
{
    public override Types Type => Types.Dizzy;

    public float RotationSpeed = 2;
}
