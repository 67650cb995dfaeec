/*
 * End-of-game menu that shows the player's rank in online multiplayer and offers either host or
 * client buttons depending on party role. Awake picks the button set and subscribes to
 * GameManager.GameComplete, and OnDestroy removes that subscription. When the game completes, a
 * party host is switched over to the host buttons. Play again, main menu and leave each either
 * send a buffered RPC so the whole party moves together, or disconnect from Photon and load a
 * scene chosen from Game.CurrentMode.
 */
using Photon.Pun;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;


[Serializable]
public class GameOverMenu : SimpleMenu<GameOverMenu>
{

    [SerializeField]
    public GameObject rankContainer;
    [SerializeField]
    public TextMeshProUGUI rankValueTxt;
    [SerializeField]
    public GameObject hostButtonContainer;
    [SerializeField]
    public GameObject clientButtonContainer;

    protected override void Awake()
    {
        if (Game.IsOnline && Game.IsMultiplayer)
        {
            // Shown as rank over total player count, for example "3/8".
            rankValueTxt.text = Player.LocalInstance.Score.Rank+"/"+GameManager.Instance.TotalPlayerCount;
            rankContainer.SetActive(true);
        }
        // Host buttons go to solo or non-party games, and to a party host once at most one player
        // is alive; a party member, or a host while others still live, gets client buttons.
        if (!Game.IsMultiplayer || !Game.IsParty || (Game.IsPartyHost && GameManager.Instance.AlivePlayerCount <= 1))
        {
            hostButtonContainer.SetActive(true);
            defaultSelected = hostButtonContainer.transform.GetChild(0).gameObject;
        } else
        {
            clientButtonContainer.SetActive(true);
            defaultSelected = clientButtonContainer.transform.GetChild(0).gameObject;
        }
        // The handler must be removed in OnDestroy, since GameManager is reached through a static
        // Instance and can raise the event after this menu is gone.
        GameManager.Instance.GameComplete += EnableHostButtons;
        base.Awake();
    }

    protected override void OnDestroy()
    {
        GameManager.Instance.GameComplete -= EnableHostButtons;
        base.OnDestroy();
    }

    /// <summary>
    /// Runs on GameComplete; only a party host swaps from client to host buttons, and it uses
    /// lastSelected without a null check, so something must have been selected by then.
    /// </summary>
    public void EnableHostButtons()
    {
        if (Game.IsPartyHost)
        {
            clientButtonContainer.SetActive(false);
            hostButtonContainer.SetActive(true);
            // Clears the highlight on the old button before moving selection and highlight to the
            // first host button.
            lastSelected.GetComponent<ButtonFXHandler>().setDefaultColor();
            EventSystem.current.SetSelectedGameObject(hostButtonContainer.transform.GetChild(0).gameObject);
            hostButtonContainer.transform.GetChild(0).gameObject.GetComponent<ButtonFXHandler>().setSelectedColor();
            lastSelected = hostButtonContainer.transform.GetChild(0).gameObject;
        }
    }

    public void OnPlayAgainPressed()
    {
        Debug.Log("PLAY AGAIN PRESSED");
        // A party host with others in the room moves the party together; in Matchmade every client
        // gets a buffered RPC carrying the Steam lobby ID as a string, in Private the game scene
        // reloads, and in any other mode nothing happens.
        if (Game.IsParty && Game.IsPartyHost && PhotonNetwork.CurrentRoom.PlayerCount > 1)
        {
            if (Game.CurrentMode == Game.Modes.Matchmade) {
                GameManager.GetPhotonView().RPC("ReturnToMatchmakerAsParty", RpcTarget.AllBufferedViaServer, SteamLobbyManager.CurrentLobbyInfo.ID.ToString());
            } else if (Game.CurrentMode == Game.Modes.Private) {
                SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.ReloadGame, SceneLoadManager.SceneTransition.WhiteNoise);
            }
        } else
        {
            // Everyone else leaves Photon alone and loads a scene by mode: Matchmade to
            // OnlineSetup, Private to Start, Solo back to Game.
            PhotonNetwork.Disconnect();
            if (Game.CurrentMode == Game.Modes.Matchmade)
            {
                SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.OnlineSetup, SceneLoadManager.SceneTransition.WhiteNoise);
            }
            else if (Game.CurrentMode == Game.Modes.Private)
            {
                SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.Start, SceneLoadManager.SceneTransition.WhiteNoise);
            }
            else if (Game.CurrentMode == Game.Modes.Solo)
            {
                SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.Game, SceneLoadManager.SceneTransition.WhiteNoise);
            }
        }
        
    }

    public void OnLeavePressed()
    {
        Debug.Log("LEAVE PRESSED");
        // Only opens the warning dialog; the actual leaving happens in leaveConfirmed.
        Menu<WarningDialogMenu>.Open();
        
    }

    /// <summary>
    /// Hides this menu, disconnects from Photon, leaves the Steam lobby and returns to Start.
    /// </summary>
    public void leaveConfirmed()
    {
        Hide();
        PhotonNetwork.Disconnect();
        SteamLobbyManager.LeaveLobby();
        SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.Start, SceneLoadManager.SceneTransition.WhiteNoise);
    }

    public void OnMainMenuPressed()
    {
        Debug.Log("MAIN MENU PRESSED");
        Hide();
        // A party host sends everyone back through a buffered RPC; otherwise only this player
        // disconnects.
        if(Game.IsParty && Game.IsPartyHost)
        {
            GameManager.GetPhotonView().RPC("ReturnToMainMenuAsParty", RpcTarget.AllBufferedViaServer, SteamLobbyManager.CurrentLobbyInfo.ID.ToString());
        } else
        {
            PhotonNetwork.Disconnect();
            SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.Start, SceneLoadManager.SceneTransition.WhiteNoise);
        }
    }

    public void OnQuitPressed()
    {
        Debug.Log("QUIT PRESSED");
        Application.Quit();
    }

    /// <summary>
    /// Overridden to only log, so Escape or Cancel, which MenuManager forwards to the top menu,
    /// cannot close the game over screen.
    /// </summary>
    public override void OnBackPressed()
    {
        Debug.Log("ESC Disabled - Cannot go back, as this is game over menu");
    }
}
