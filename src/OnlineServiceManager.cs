/*
 * Base for one online-service provider that supplies the player's name and connection state; the
 * static accessors fall back to false and "Player" when no provider exists.
 */
using Photon.Pun;
using UnityEngine;

public abstract class OnlineServiceManager : MonoBehaviour
{
	protected const string defaultPlayerName = "Player";

	protected static OnlineServiceManager instance;
	public static bool IsConnected
	{
		get
		{
			if (instance == null)
				return false;
			return instance.GetIsConnected();
		}
	}
	public static string PlayerName
    {
        get
        {
            if (instance == null)
                return defaultPlayerName;
            return instance.GetPlayerName();
        }
    }

    protected virtual void Awake()
	{
		if (instance == null)
		{
			instance = this;
			// Persists the parent object, so the component needs a parent; later copies destroy
			// only their own object.
			DontDestroyOnLoad(transform.parent.gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	protected abstract string GetPlayerName();

	protected abstract bool GetIsConnected();
}
