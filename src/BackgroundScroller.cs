/*
 * Scrolls this object's material texture horizontally over time, snapping the offset back to zero
 * each time it reaches 0.5.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    [SerializeField]
    public float speed = 0.2f;
    private int loopCounter;
    public void Start()
    {
        loopCounter = 0;
    }
    public void Update()
    {
        Vector2 offset = new Vector2(Time.time * speed - loopCounter*.5f, 0);
        // With speed 0.2, Time.time 2.5 gives 0.5, so the offset resets and loopCounter becomes 1;
        // at 2.6 it is 0.02.
        if(offset.x >= .5)
        {
            offset.x = 0;
            loopCounter += 1;
        }
        GetComponent<Renderer>().material.mainTextureOffset = offset;
    }
}
