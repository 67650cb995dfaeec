using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a GameObject in a target's X position.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Target to follow
    /// </summary>
    public Transform target;

    /// <summary>
    /// Called at the end of every frame.
    /// </summary>
    public void LateUpdate()
    {
        if (target == null) return;

        var newPos = transform.position;
        newPos.x = target.position.x;

        transform.position = newPos;
    }

    public IEnumerator SwapTarget()
    {
        yield return new WaitForSeconds(2);

        if (target != null && target.GetComponent<Player>().HasCrashed) {
            var players = GameObject.FindGameObjectsWithTag("Player");

            foreach (var player in players) {
                if(!player.GetComponent<Player>().HasCrashed) {
                    target = player.transform;
                    yield break; //Found non crashed player, tracking him till end of game.
                }
            }
        }
            
    }
}
