/*
 * Spawns a growing run of obstacles, and in multiplayer echo pickups, with only the master client
 * (or the lone offline client) creating them. Each obstacle's marker reports clears back here, and
 * a new furthest clear tops spawning back up to that id plus obstacleAmount, shrinking the spacing
 * with every obstacle placed.
 */
using Photon.Pun;
using UnityEngine;

public class EntityManager : MonoBehaviourPunCallbacks
{
	public static EntityManager Instance;

	[Header("Containers")]
	[SerializeField] private Transform echoContainer;
	[SerializeField] private Transform obstacleContainer;
	[Header("Obstacles")]
	[SerializeField] private GameObject obstaclePrefab;
	[SerializeField] private GameObject echoPickupPrefab;
	[SerializeField] private float obstacleDistance = 10f;
	[SerializeField] private int obstacleAmount = 5;
	[SerializeField] private int obstaclesPerPickup = 2;
	[SerializeField] private float obstacleDistanceLostPerObstacleCleared = 0.1f;
	[SerializeField] private FloatRange obstacleYPositions = new FloatRange(-1f, 1f);

	private int spawnedObstacleCount = 0;
	private int furthestObstacleCleared = 0;
	private float currentObstacleDistance;

	private bool IsMasterClient
	{
		// Offline every client counts as master, so the guards below still let single-player spawn
		// locally.
		get { return (!Game.IsMultiplayer || (Game.IsMultiplayer && PhotonNetwork.IsMasterClient)); }
	}

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Debug.LogWarning("Only one EntityManager should exist and it should belong to the master client. Destroying second object...");
			Destroy(gameObject);
		}
	}

	private void Start()
	{
		if (!IsMasterClient) return;
		currentObstacleDistance = obstacleDistance;
		SpawnObstacles();
	}

	#region Obstacles
	/// <summary>
	/// Only master-spawned markers get this listener; a lower or repeated id still adds to the
	/// player's score but spawns nothing.
	/// </summary>
	private void ObstacleMarkerEntered(int obstacleId, Player player)
	{
		if (!IsMasterClient) return;
		if (obstacleId > furthestObstacleCleared)
		{
			furthestObstacleCleared = obstacleId;
			SpawnObstacles();
		}

		// Update target player's score
		if (player != null)
		{
			player.Score.ObstaclesCleared++;
		}
	}

	private void SpawnObstacles()
	{
		if (!IsMasterClient) return;
		// With the defaults the first call spawns 0 + 5 - 0 = 5 obstacles; clearing obstacle 3
		// later spawns 3 + 5 - 5 = 3 more, ids 6 to 8.
		int count = (furthestObstacleCleared + obstacleAmount) - spawnedObstacleCount;
		for (int i = 0; i < count; i++)
		{
			// Spacing shrinks before each spawn, so with defaults obstacle 1 sits at x = 1 × 9.9
			// and obstacle 2 at 2 × 9.8 = 19.6.
			currentObstacleDistance -= obstacleDistanceLostPerObstacleCleared;
			SpawnObstacle();

			// A pickup follows every obstaclesPerPickup-th obstacle: with the default 2, after ids
			// 2, 4 and so on.
			if (Game.IsMultiplayer && (float)spawnedObstacleCount % (float)obstaclesPerPickup == 0)
			{
				SpawnPickup();
			}
		}
	}

	private void SpawnObstacle()
	{
		if (!IsMasterClient) return;
		spawnedObstacleCount++;
		Vector3 spawnPos = new Vector3(spawnedObstacleCount * currentObstacleDistance, obstacleYPositions.GetRandom(), 0f);
		GameObject obstacleObject;
		if (Game.IsMultiplayer)
		{
			obstacleObject = PhotonNetwork.InstantiateSceneObject(obstaclePrefab.name, spawnPos, Quaternion.identity);
		}
		else
		{
			obstacleObject = Instantiate(obstaclePrefab);
			obstacleObject.transform.position = spawnPos;
		}
		obstacleObject.transform.SetParent(obstacleContainer);

		ObstacleMarker obstacleMarker = obstacleObject.GetComponentInChildren<ObstacleMarker>();
		// Ids start at 1 and equal the spawn count, which the furthest-cleared comparison relies
		// on.
		obstacleMarker.Id = spawnedObstacleCount;
		obstacleMarker.ObstacleCleared.AddListener(ObstacleMarkerEntered);
	}
	#endregion

	#region Pickups
	private void SpawnPickup()
	{
		if (!IsMasterClient) return;
		// Uses the base spacing, not the shrinking one: after obstacle 2 the pickup goes at 2 × 10
		// + 5 = 25.
		Vector3 spawnPos = new Vector3(spawnedObstacleCount * obstacleDistance + obstacleDistance * 0.5f, obstacleYPositions.GetRandom(), 0f);
		GameObject pickupObject;
		if (Game.IsMultiplayer)
		{
			pickupObject = PhotonNetwork.InstantiateSceneObject(echoPickupPrefab.name, spawnPos, Quaternion.identity);
		}
		else
		{
			pickupObject = Instantiate(echoPickupPrefab);
		}
		pickupObject.transform.position = spawnPos;
		pickupObject.transform.SetParent(echoContainer);
	}
	#endregion
}
