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
        GameObject gameObject = null;

	    if (PhotonNetwork.IsMasterClient) {
            gameObject = PhotonNetwork.InstantiateSceneObject(prefab.name, Vector3.zero, Quaternion.identity, 0, null);
        } else if(!Game.IsMultiplayer) {
            gameObject = Instantiate(prefab);
        }

        if (gameObject != null)
            gameObject.name = prefab.name;

        Destroy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
