/*
 * Keeps one instance that holds a list of effect assets, so effects can be passed as indices and
 * looked up again; later copies destroy their own GameObject.
 */
using UnityEngine;

public class EffectDatabase : MonoBehaviour
{
    private static EffectDatabase instance;
    [SerializeField] private Effect[] effects;

    public static Effect GetEffect(int id) 
    {
        // Needs an instance to have awakened and an id within the list.
        return instance.effects[id];
    }

    public static int IndexOf(Effect effect)
    {
        for (int i = 0; i < instance.effects.Length; i++) {
            if (GetEffect(i) == effect)
                return i;
        }

        // An effect that is not in the list throws instead of returning an index.
        throw new System.Exception("Effect \"" + effect.name + "\" not found in database.");
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
