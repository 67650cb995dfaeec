using Photon.Pun;
using UnityEngine;

/// <summary>
/// Instantiates the prefab supplied to it if the player is the master client.
/// </summary>
public class MasterInstantiator : MonoBehaviour
{
    [SerializeField] private GameObject prefab;

    private void Awake()
    {
        GameObject instance = null;

	    if (PhotonNetwork.IsMasterClient) {
            instance = PhotonNetwork.InstantiateSceneObject(prefab.name, Vector3.zero, Quaternion.identity, 0, null);
        } else if(!Game.IsMultiplayer) {
            instance = Instantiate(prefab);
        }

        if (instance != null)
            instance.name = prefab.name;

        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
