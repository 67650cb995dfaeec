/*
 * Drives one runner in a side-scrolling race, both for the locally controlled player and for
 * copies of remote players. The local instance moves itself each physics step. Horizontal speed
 * comes from xSpeed, steering and any active effect, and vertical speed comes from gravity and
 * jumps, clamped to maxYVelocity. Remote copies glide toward the position and rotation received in
 * OnPhotonSerializeView. An echo raises a Photon event carrying an effect's database index; the
 * receiver queues that effect for echoQueueTime and then holds it for its Duration, reporting
 * progress through ActiveEffectChanged. Crash and Win both end the run through FinishGame.
 */
using System;
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using ExitGames.Client.Photon;
using TMPro;

public class Player : MonoBehaviour, IOnEventCallback, IPunObservable
{
	public static Player LocalInstance;

	public event Action PlayerDied = () => { };

	public event Action<Effect, float, bool> ActiveEffectChanged = (a, b, x) => { };

	public event Action PlayerWon = () => { };
	/// <summary>
	/// Photon event code raised by SendEcho and matched in OnEvent; both sides must use the same
	/// value.
	/// </summary>
	private readonly byte echoEventCode = 69;

	[Header("Movement")]
	[SerializeField] private float xSpeed = 1;
	[SerializeField] private float directionalInputDamping = 0.5f;
	[SerializeField] private float gravity = -9.8f;
	[SerializeField] private float jumpVelocity = 5;
	[SerializeField] private KeybindSetting jumpKey;
	[SerializeField] private float maxYVelocity = 10;
	[SerializeField] private float yCutoff = -15;
	[SerializeField] private float echoRadius = 10;
	[SerializeField] private float echoQueueTime = 2;
	[SerializeField] private string echoAnimationTrigger = "Echo";
	[SerializeField] private string winAnimationTrigger = "Win";
	[SerializeField] private float reverseGravityIntensity = 0.5f;

	[Header("Events")]
	public Action<Photon.Realtime.Player> Crashed = (Photon.Realtime.Player a) => { };

	[Header("State")]
	[SerializeField]
	[ReadOnly]
	private PlayerScore score = new PlayerScore();
	private bool paused = true;

	[Header("References")]
	[SerializeField]
	private Renderer bodyRenderer;
	[SerializeField] private TextMeshProUGUI nameTag;

	[Header("Materials")]
	[SerializeField]
	private Material otherPlayerMaterial;

	[Header("Echo")]
	[SerializeField] private int powerPerEcho;
	[SerializeField] private GameObject echoPrefab;
	[SerializeField] private Vector3 echoOffset;
	[SerializeField] private Effect activeEffect;

	private Rigidbody2D rigidbody;
	private GameObject cameraObject;
	private PhotonView photonView;
	private Collider2D collider;
	private Animator animator;
	private bool playerHasWon;
	private bool isDead;

	private float _yVelocity;
	private Vector3 _velocity;
	/// <summary>
	/// The setter clamps, so repeated jumps cannot pass maxYVelocity: with a limit of 10, a value
	/// of 8 plus a jump of 5 is stored as 10. In debug mode the getter reports 0, so the player
	/// neither falls nor rises.
	/// </summary>
	private float YVelocity
	{
		get
		{
			if (debugModeOn)
			{
				return 0;
			}
			return _yVelocity;
		}
		set
		{
			_yVelocity = Mathf.Clamp(value, -maxYVelocity, maxYVelocity);
		}
	}

	/// <summary>
	/// Zero while crashed or paused. Slow and Turbo scale the base speed and ignore steering.
	/// Otherwise steering adds a damped share: xSpeed 1, input -1 and damping 0.5 give 0.5.
	/// </summary>
	private float XVelocity
	{
		get
		{
			if (HasCrashed || paused)
			{
				return 0;
			}
			float speed = xSpeed;
			if (ActiveEffectIsOfType(Effect.Types.Slow))
			{
				speed *= ((RewindEffect)activeEffect).SpeedMultiplier;
			}
			else if (ActiveEffectIsOfType(Effect.Types.Turbo))
			{
				speed *= ((FastForwardEffect)activeEffect).SpeedMultiplier;
			}
			else
			{
				speed += xSpeed * GetHorizontalInput() * directionalInputDamping;
			}
			return speed;
		}
	}

	/// <summary>
	/// On mobile, losing focus during a running, uncrashed game crashes the player.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		if (Game.IsMobile)
		{
			if (!focusStatus && !paused && !HasCrashed)
			{
				Crash();
			}
		}
	}

	/// <summary>
	/// Same rule as focus loss, applied to the application being paused on mobile.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if (Game.IsMobile)
		{
			if (pauseStatus && !paused && !HasCrashed)
			{
				Crash();
			}
		}
	}

	private float GetHorizontalInput()
	{
		return Game.IsMobile ? TouchInput.GetHorizontal() : Input.GetAxis("Horizontal");
	}

	/// <summary>
	/// Debug mode makes the collider a trigger, so contacts no longer reach OnCollisionEnter2D. It
	/// also unpauses the player, and turning it off pauses the player.
	/// </summary>
	public bool DebugModeOn
	{
		get => debugModeOn;
		set
		{
			debugModeOn = value;
			collider.isTrigger = debugModeOn;
			paused = !debugModeOn;
		}
	}
	private bool debugModeOn = false;

	public PlayerScore Score => score;

	/// <summary>
	/// Set only by Crash; nothing in this class clears it.
	/// </summary>
	public bool HasCrashed
	{
		get;
		private set;
	}

	private Vector3 Velocity => new Vector3(XVelocity, YVelocity);

	/// <summary>
	/// In multiplayer only the owned view becomes LocalInstance, and other copies get
	/// otherPlayerMaterial. Offline, every Player assigns itself.
	/// </summary>
	private void Awake()
	{
		rigidbody = GetComponent<Rigidbody2D>();
		photonView = GetComponent<PhotonView>();
		collider = GetComponent<Collider2D>();
		animator = GetComponent<Animator>();
		if (Game.IsMultiplayer)
		{
			if (photonView.IsMine)
			{
				LocalInstance = this;
			}
			else
			{
				bodyRenderer.material = otherPlayerMaterial;
			}
		}
		else
		{
			LocalInstance = this;
		}

		if (IsLocalPlayer)
		{
			score.PhotonPlayer = PhotonNetwork.LocalPlayer;
		}
	}

	/// <summary>
	/// The name tag is hidden for the local player and on mobile. Only the local player takes the
	/// camera and touch controls and listens for GameComplete.
	/// </summary>
	private void Start()
	{
		if (IsLocalPlayer || Game.IsMobile)
		{
			nameTag.enabled = false;
		}
		if (IsLocalPlayer)
		{
			TouchInput.Show();
			gameObject.name = OnlineServiceManager.PlayerName + " [Player]";
			Camera.main.GetComponent<CameraFollow>().target = transform;
			GameManager.Instance.GameComplete += OnGameComplete;
		}
	}

	/// <summary>
	/// Only the living local player reads input, and falling below yCutoff kills it.
	/// </summary>
	private void Update()
	{
		if (!IsLocalPlayer)
		{
			return;
		}

		if (isDead)
		{
			return;
		}
		UpdateMove();
		if (rigidbody.position.y < yCutoff)
		{
			Die();
		}
	}

	/// <summary>
	/// Moves the player back by the distance covered during half of each side's ping. Pings of 80
	/// and 120 give 40 + 60 = 100 ms, so with xSpeed 1 the player moves back 0.1 units. The halves
	/// use integer division, so a ping of 81 counts as 40.
	/// </summary>
	public void Unpause(int remotePing)
	{
		int ping = PhotonNetwork.GetPing();
		float lag = ((ping / 2) + (remotePing / 2));
		Vector3 travelVector = new Vector3(xSpeed, 0, 0);
		transform.position -= travelVector * (lag / 1000f);
		paused = false;
	}

	/// <summary>
	/// Offline, every Player counts as local.
	/// </summary>
	private bool IsLocalPlayer => Player.LocalInstance == this || !Game.IsMultiplayer;

	private void PlaySoundLocally(Audio.SoundEffect soundEffect)
	{
		if (IsLocalPlayer)
		{
			Audio.PlaySound(soundEffect);
		}
	}

	public void OnPlayerRankChanged(int rank, int totalPlayers)
	{
		// Rank stops updating once the player has crashed.
		if (!HasCrashed)
		{
			score.Rank = rank;
		}
	}

	private void OnGameComplete()
	{
		if (!HasCrashed)
		{
			Win();
		}
	}

	/// <summary>
	/// playerHasWon is set before Die, so Die skips the death sound. Listeners of PlayerWon run
	/// before PlayerDied.
	/// </summary>
	private void Win()
	{
		paused = true;
		playerHasWon = true;
		Audio.PlaySound(Audio.SoundEffect.Win);
		if (animator != null)
		{
			animator.SetTrigger(winAnimationTrigger);
		}
		FinishGame();
		PlayerWon();
		Die();
	}

	private void FinishGame()
	{
		RemoveAllEffects();
		this.StopAllCoroutines();
		collider.enabled = false;
		if (IsLocalPlayer)
		{
			TouchInput.Hide();
		}
	}

	/// <summary>
	/// FinishGame calls StopAllCoroutines, so the camera's SwapTarget coroutine is started
	/// afterwards to keep it from being stopped at once.
	/// </summary>
	public void Crash(bool playerHasWon = false)
	{
		HasCrashed = true;
		Crashed(photonView.Owner);
		this.playerHasWon = playerHasWon;
		FinishGame();
		Audio.PlaySound(Audio.SoundEffect.Crash);
		StartCoroutine(Camera.main.GetComponent<CameraFollow>().SwapTarget());
	}

	private void RemoveAllEffects()
	{
		ActiveEffectChanged(null, 0, false);
		activeEffect = null;
	}

	/// <summary>
	/// isDead stops the local player's Update and FixedUpdate work.
	/// </summary>
	private void Die()
	{
		isDead = true;
		if (!playerHasWon)
		{
			Audio.PlaySound(Audio.SoundEffect.Die);
		}
		if (IsLocalPlayer)
		{
			PlayerDied();
		}
	}

	/// <summary>
	/// A jump comes from the Jump button, the configured key, a left click off mobile, or the touch
	/// jump button on mobile. The distance score is the x position rounded to a whole number.
	/// </summary>
	private void UpdateMove()
	{
		if (!HasCrashed)
		{
			bool jump =
				Input.GetButtonDown("Jump") ||
				Input.GetKeyDown(jumpKey.getKeyCode()) ||
				!Game.IsMobile && Input.GetMouseButtonDown(0) ||
				Game.IsMobile && TouchInput.Jump.WasPressed;
			if (jump)
			{
				Jump();
			}
		}
		if (!HasCrashed && !paused)
		{
			score.Distance = Mathf.RoundToInt(transform.position.x);
		}
	}

	/// <summary>
	/// MicroJump scales the jump and ReverseGravity flips its sign. The result is added to the
	/// current vertical speed and then clamped by YVelocity.
	/// </summary>
	private void Jump()
	{
		if (paused)
		{
			return;
		}
		float jumpVel = jumpVelocity;
		if (ActiveEffectIsOfType(Effect.Types.MicroJump))
		{
			jumpVel *= ((MicroJumpEffect)activeEffect).JumpMultiplier;
		}
		else if (ActiveEffectIsOfType(Effect.Types.ReverseGravity))
		{
			jumpVel *= -1;
		}
		YVelocity += jumpVel;

		Audio.PlaySound(Audio.SoundEffect.Jump);
	}

	private bool ActiveEffectIsOfType(Effect.Types type)
	{
		return activeEffect != null && activeEffect.Type == type;
	}

	private void FixedUpdate()
	{
		if (IsLocalPlayer)
		{
			if (isDead)
			{
				return;
			}
			// Move
			if (!paused)
			{
				// ReverseGravity flips gravity and scales it: gravity -9.8 with intensity 0.5
				// gives +4.9 per second.
				YVelocity += gravity * (ActiveEffectIsOfType(Effect.Types.ReverseGravity) ? -reverseGravityIntensity : 1) * Time.fixedDeltaTime;
			}
			rigidbody.MovePosition(transform.position + Velocity * Time.fixedDeltaTime);

			// Rotate
			if (activeEffect != null && activeEffect.Type == Effect.Types.Dizzy)
			{
				transform.Rotate(Vector3.forward, ((DizzyEffect)activeEffect).RotationSpeed * Time.fixedDeltaTime);
			}
			else
			{
				// Without Dizzy, the player turns back upright at up to 300 degrees per second.
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.identity, Time.fixedDeltaTime * 300);
			}
		}
		else
		{
			// Remote copies move toward the received position by at most fixedDeltaTime per step,
			// which is 1 unit per second, and turn at 100 degrees per second.
			rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, networkPosition, Time.fixedDeltaTime));
			transform.rotation = Quaternion.RotateTowards(transform.rotation, networkRotation, Time.fixedDeltaTime * 100);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		// Any collision crashes the player.
		Crash();
	}

	/// <summary>
	/// Only the owner spawns the networked echo object and raises the event. The event is sent
	/// reliably to the other clients and carries the effect's index rather than the effect itself.
	/// </summary>
	public void SendEcho(Effect effect)
	{
		if (effect == null)
		{
			return;
		}
		print(name + ": Sending echo with effect " + effect.name + "...");

		if (photonView.IsMine)
		{
			Audio.PlaySound(Audio.SoundEffect.Echo);

			// Spawn ghost echo
			var obj = PhotonNetwork.Instantiate(echoPrefab.name, transform.position + echoOffset, Quaternion.identity);
			obj.transform.eulerAngles = new Vector3(-180, 0, 0);
			animator.SetTrigger(echoAnimationTrigger);

			// Raise echo event
			object content = EffectDatabase.IndexOf(effect);
			var sendOptions = new SendOptions { Reliability = true };
			var raiseEventOptions = new RaiseEventOptions
			{
				Receivers = ReceiverGroup.Others // send to everyone else
			};
			PhotonNetwork.RaiseEvent(echoEventCode, content, raiseEventOptions, sendOptions);
		}
	}

	public void OnEnable()
	{
		PhotonNetwork.AddCallbackTarget(this);
	}

	public void OnDisable()
	{
		PhotonNetwork.RemoveCallbackTarget(this);
	}

	/// <summary>
	/// Every Player copy receives every event, but only the owned copy acts, so each receiving
	/// client applies an echo once.
	/// </summary>
	public void OnEvent(EventData photonEvent)
	{
		if (!photonView.IsMine)
		{
			return;
		}

		if (photonEvent.Code == echoEventCode)
		{
			Effect effect = EffectDatabase.GetEffect((int)photonEvent.CustomData);
			ReceiveEcho(effect);
		}
	}

	/// <summary>
	/// An echo is dropped if an effect is already queued or active, or if the player has crashed,
	/// so effects never stack.
	/// </summary>
	private void ReceiveEcho(Effect effect)
	{
		if (effect == null)
		{
			return;
		}
		print(name + ": Received echo with effect " + effect.name);
		if (activeEffect == null && queuedEffect == null && !HasCrashed)
		{
			StartCoroutine(QueueEffect(effect));
		}
	}

	/// <summary>
	/// Non-null from the start of QueueEffect until ActivateQueuedEffect begins; while set, it
	/// blocks new echoes.
	/// </summary>
	private Effect queuedEffect;

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position + echoOffset, 0.1f);
	}

	private Vector3 networkPosition;
	private Quaternion networkRotation;

	/// <summary>
	/// The values are written and read in the same order. The reader pushes the received position
	/// forward by this copy's Velocity times the age of the message.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.IsWriting)
		{
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);
			stream.SendNext(OnlineServiceManager.PlayerName);
		}
		else
		{
			networkPosition = (Vector3)stream.ReceiveNext();
			networkRotation = (Quaternion)stream.ReceiveNext();
			nameTag.text = (string)stream.ReceiveNext();
			float lag = Mathf.Abs((float)(PhotonNetwork.Time - info.timestamp));
			networkPosition += Velocity * lag;
		}
	}

	/// <summary>
	/// Reports progress rising from 0 to 1: with echoQueueTime 2, after 0.5 s it reports 0.25. The
	/// last frame can overshoot 1 slightly.
	/// </summary>
	private IEnumerator QueueEffect(Effect effect)
	{
		Debug.Log("Queued effect: " + effect.name);
		PlaySoundLocally(Audio.SoundEffect.EffectQueued);
		queuedEffect = effect;
		float time = echoQueueTime;
		while (time > 0)
		{
			time -= Time.deltaTime;
			ActiveEffectChanged(effect, 1 - (time / echoQueueTime), true);
			yield return null;
		}

		StartCoroutine(ActivateQueuedEffect(effect));
	}

	/// <summary>
	/// Reports the remaining share of Duration, falling from 1 to 0. A crash ends it early, and
	/// RemoveAllEffects then sends a null effect to listeners.
	/// </summary>
	private IEnumerator ActivateQueuedEffect(Effect effect)
	{
		Debug.Log("Activating effect: " + effect.name);
		PlaySoundLocally(Audio.SoundEffect.EffectActivated);
		queuedEffect = null;
		activeEffect = effect;
		float time = activeEffect.Duration;
		while (time > 0)
		{
			if (HasCrashed)
			{
				break;
			}
			time -= Time.deltaTime;
			ActiveEffectChanged(activeEffect, time / activeEffect.Duration, false);
			yield return null;
		}
		RemoveAllEffects();
	}
}
