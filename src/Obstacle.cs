/*
 * Builds an obstacle pair from random prefabs: one piece is flipped into the top container and one
 * goes in the bottom container. Online only the master client builds it; offline every instance
 * does. Networked copies are loaded by name under "Obstacles/".
 */
using Photon.Pun;
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [SerializeField] private Transform topObstacleContainer;
    [SerializeField] private Transform bottomObstacleContainer;
    [SerializeField] private GameObject[] obstaclePrefabs;

    public void Setup()
    {
        var topObstacleObj = InstantiateObstacle(obstaclePrefabs);
        var bottomObstacleObj = InstantiateObstacle(obstaclePrefabs);

        topObstacleObj.transform.SetParent(topObstacleContainer, false);
        // Rotating 180° about X and negating the local position mirrors the piece top-to-bottom: a
        // prefab at (0, 2) ends at (0, -2).
        topObstacleObj.transform.Rotate(Vector3.right, -180);
        topObstacleObj.transform.localPosition *= -1;

        bottomObstacleObj.transform.SetParent(bottomObstacleContainer, false);
    }

    private GameObject InstantiateObstacle(GameObject[] prefabs)
    {
        var prefab = prefabs[Random.Range(0, prefabs.Length)];
        GameObject obstacleObject;

        if (Game.IsMultiplayer) {
            // Spawns at (100, 100, 100), then moves to the prefab's own position below.
            obstacleObject = PhotonNetwork.InstantiateSceneObject("Obstacles/" + prefab.name, new Vector3(100, 100, 100), prefab.transform.rotation, 0, null);
        } else {
            obstacleObject = Instantiate(prefab);
        }

        obstacleObject.transform.position = prefab.transform.position;

        return obstacleObject;
    }

    void Start()
    {
        if ((Game.IsMultiplayer && PhotonNetwork.IsMasterClient) || !Game.IsMultiplayer) {
            Setup();
        }
    }
}
