/*
 * Base asset for timed player effects: subclasses report their type, and all share icons, debuff
 * and global flags, and a duration.
 */
using UnityEngine;


public abstract class Effect : ScriptableObject
{
    public enum Types
    {
        ReverseGravity,
        Turbo, //Faster
        Slow,
        MicroJump,
        Dizzy
    }

    public Sprite Icon;
    public Sprite UiIcon;

    public virtual Types Type { get; }

    public bool IsDebuff = true;
    public bool IsGlobal = true;
    public float Duration = 2;

    public virtual void Activate() { }
    public virtual void Deactivate() { }
}
