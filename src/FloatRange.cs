/*
 * A serializable min and max pair; GetRandom draws a float between them using Random.Range.
 */
using UnityEngine;

[System.Serializable]
public struct FloatRange
{
    public float min;
    public float max;

    public FloatRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }

    public float GetRandom()
    {
        return Random.Range(min, max);
    }
}
