/*
 * Main menu that, in Awake, shows either the solo buttons or the party buttons, with start and
 * search only for a party host, and picks the default selection to match. It refreshes an online
 * player count every ten seconds. Its buttons set Game.CurrentMode and load a scene, open the
 * options menu, or quit. Going online while offline flashes a warning for half a second instead of
 * leaving.
 */
using Photon.Pun;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MainMenu : SimpleMenu<MainMenu>
{
    [SerializeField]
    public GameObject lobbyDisplay;
    [SerializeField]
    public GameObject playerList;
    [SerializeField]
    public TextMeshProUGUI playerCountTxt;
    [SerializeField]
    public TextMeshProUGUI globalPlayerCountTxt;
    [SerializeField]
    public TextMeshProUGUI playerNamePrefab;
    [SerializeField]
    public GameObject soloButtonContainer;
    [SerializeField]
    public UnityEngine.UI.Button soloBtn;
    [SerializeField]
    public GameObject partyButtonContainer;
    [SerializeField]
    public UnityEngine.UI.Button startBtn;
    [SerializeField]
    public UnityEngine.UI.Button searchBtn;
    [SerializeField]
    public UnityEngine.UI.Button soloInviteBtn;
    [SerializeField]
    public UnityEngine.UI.Button partyInviteBtn;
    [SerializeField]
    public GameObject connectionWarning;
    protected override void Awake()
    {
        // Both invite buttons are hidden no matter the party state.
        soloInviteBtn.gameObject.SetActive(false);
        partyInviteBtn.gameObject.SetActive(false);
        if (Game.IsParty)
        {
            soloButtonContainer.SetActive(false);
            // A party member who is not the host cannot start or search, so those buttons are
            // hidden.
            if(!Game.IsPartyHost)
            {
                startBtn.gameObject.SetActive(false);
                searchBtn.gameObject.SetActive(false);
                defaultSelected = partyInviteBtn.gameObject;
            } else
            {
                startBtn.gameObject.SetActive(true);
                searchBtn.gameObject.SetActive(true);
                defaultSelected = startBtn.gameObject;
            }                

            partyButtonContainer.SetActive(true);
        } else
        {
            soloButtonContainer.SetActive(true);
            partyButtonContainer.SetActive(false);

            defaultSelected = soloBtn.gameObject;
        }

        // Called by method name, so renaming UpdatePlayerCountOnline breaks it silently; the first
        // refresh comes only after ten seconds, and until then the text keeps whatever it already
        // held.
        InvokeRepeating("UpdatePlayerCountOnline", 10f, 10f);

        base.Awake();
    }

    public void OnOnlinePressed()
    {
        
        Debug.Log("ONLINE PRESSED");
        
        // Offline, flashes the connection warning instead.
        if (Game.IsOnline)
        {
            Game.CurrentMode = Game.Modes.Matchmade;
            SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.OnlineSetup, SceneLoadManager.SceneTransition.WhiteNoise);
        }
        else StartCoroutine(flashConnectionWarning());
    }

    /// <summary>
    /// Shows the warning, waits half a second of scaled time, then hides it again; repeated presses
    /// start overlapping coroutines.
    /// </summary>
    private IEnumerator flashConnectionWarning()
    {
        connectionWarning.SetActive(true);
        yield return new WaitForSeconds(.5f);
        connectionWarning.SetActive(false);
    }

    public void OnSoloPressed()
    {
        Debug.Log("SOLO PRESSED");
        // The mode is set before loading because later code, such as GameOverMenu's play again,
        // branches on Game.CurrentMode.
        Game.CurrentMode = Game.Modes.Solo;
        SceneLoadManager.Instance.LoadScene(SceneLoadManager.SceneName.Game, SceneLoadManager.SceneTransition.WhiteNoise);
    }

    public void leaveConfirmed()
    {

    }
    public void OnOptionsPressed()
    {
        Debug.Log("OPTIONS PRESSED");
        Menu<OptionsMenu>.Open();
    }

    public void OnQuitPressed()
    {
        Debug.Log("QUIT PRESSED");
        Application.Quit();
    }
    /// <summary>
    /// Back at the root menu quits the application instead of closing a menu.
    /// </summary>
    public override void OnBackPressed()
    {
        Debug.Log("ESC Enabled - Mobile Device");
        Application.Quit();
    }

    /// <summary>
    /// Shows Photon's count of connected players when online and "0" when offline.
    /// </summary>
    public void UpdatePlayerCountOnline()
    {
        if (Game.IsOnline)
        {
            globalPlayerCountTxt.text = PhotonNetwork.CountOfPlayers.ToString();
        }
        else
        {
            globalPlayerCountTxt.text = "0";
        }
    }

}
