/*
 * On any trigger entry, raises its event with its Id and the entering Player, which may be null.
 */
using UnityEngine;

public class ObstacleMarker : MonoBehaviour
{
    public int Id;
    public ObstacleClearedEvent ObstacleCleared;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var player = collision.gameObject.GetComponent<Player>();

        ObstacleCleared.Invoke(Id, player);
    }
}
