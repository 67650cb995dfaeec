using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pick ups that randomly gives the player an effect.
/// </summary>
public class EchoPickup : MonoBehaviourPunCallbacks, IPunObservable
{
    [SerializeField] private Effect[] possibleEffects;
    [SerializeField] private float respawnDelay = 2;
    [SerializeField] private float floatStrength = 1;
    [SerializeField] private float floatSpeed = 10;

    private float originY;

    private int _effectId;
    private int EffectId {
        get => _effectId;
        set {
	        _effectId = value;
            effect = possibleEffects[_effectId];
            spriteRenderer.sprite = effect.Icon;
            name = "Echo [" + effect.name + "]";
        }
    }

    private Effect effect;
    private SpriteRenderer spriteRenderer;
    private bool isRespawning = false;

    /// <summary>
    /// Called when the game object is instantiated.
    /// </summary>
    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        originY = transform.position.y;
    }

    /// <summary>
    /// Called before the first frame.
    /// </summary>
    void Start()
    {
        Respawn();
    }

    /// <summary>
    /// Called every frame.
    /// </summary>
    void Update()
    {
        transform.position = new Vector3(transform.position.x, originY + (Mathf.Sin(Time.time * floatSpeed) * floatStrength), transform.position.z);
    }

    /// <summary>
    /// Makes the pickup visible and randomlizes it's effect.
    /// </summary>
    void Respawn()
    {
        EffectId = Random.Range(0, possibleEffects.Length);
        spriteRenderer.enabled = true;
        isRespawning = false;
    }

    /// <summary>
    /// Called on a collision.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isRespawning)
            return;

        var player = collision.gameObject.GetComponent<Player>();
        if (player != null)
            PickUp(player);
    }

    /// <summary>
    /// Activates an effect on the player.
    /// </summary>
    private void PickUp(Player player)
    {
        print(player.name + " picked up echo");
        var effect = this.effect;
        this.effect = null;
        spriteRenderer.enabled = false;
        isRespawning = true;

        player.SendEcho(effect);

        if (PhotonNetwork.IsMasterClient) {
            StartCoroutine(DelayRespawn());
        }
    }

    private IEnumerator DelayRespawn()
    {
        isRespawning = true;
        yield return new WaitForSeconds(respawnDelay);
        isRespawning = false;
        Respawn();
    }

    /// <summary>
    /// Synchronize with the master client
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting) {
            stream.SendNext(EffectId);
            stream.SendNext(spriteRenderer.enabled);
            stream.SendNext(isRespawning);
		} else {
            EffectId = (int)stream.ReceiveNext();
            spriteRenderer.enabled = (bool)stream.ReceiveNext();
            isRespawning = (bool)stream.ReceiveNext();
        }
	}
}
