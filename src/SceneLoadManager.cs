/*
 * Keeps one persistent instance that plays an animated transition around each scene load. On the
 * master client in multiplayer, it mirrors each step to the other clients by RPC. LoadScene closes
 * menus and starts LoadSceneTransition. That coroutine sends the start RPC, swaps which transition
 * object is active, waits briefly, loads the scene asynchronously, sends the end RPC, and fires
 * End. LoadSceneTransitionOnClient performs the same two steps on receiving clients.
 * previousTransitionData records which transition object to hide on the next load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Photon.Pun;

using System.Collections.Generic;
using System.Collections;

using Hashtable = ExitGames.Client.Photon.Hashtable;

public class SceneLoadManager : Singleton<SceneLoadManager>
{
    public Dictionary<SceneTransition, SceneTransitionData> sceneTransitions;
    
    [SerializeField]
    public Animator openingCRTTransitionAnim;

    [SerializeField]
    public Animator standardCRTTransitionAnim;

    [SerializeField]
    public Animator whiteNoiseTransitionAnim;

    public enum SceneName
    {
        Start,
        Game,
        OnlineSetup,
        Title,
        ReloadGame
    }

    public enum SceneTransition
    {
        OpeningCRT,
        StandardCRT,
        WhiteNoise
    }

    public struct SceneTransitionData
    {
        public SceneTransition transitionName;
        public Animator transitionAnimator;

        public SceneTransitionData(SceneTransition tName, Animator tAnimator)
        {
            transitionName = tName;
            transitionAnimator = tAnimator;
        }
    }

    private SceneTransitionData previousTransitionData;

    public void Awake()
    {

        // A duplicate destroys itself and returns before building the transition table, so only
        // the kept instance owns it.
        if (Singleton<SceneLoadManager>.Instance != null && Singleton<SceneLoadManager>.Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Singleton<SceneLoadManager>.Instance = this;
            DontDestroyOnLoad(gameObject);

        }

        sceneTransitions = new Dictionary<SceneTransition, SceneTransitionData>();
        sceneTransitions.Add(SceneTransition.OpeningCRT, new SceneTransitionData(SceneTransition.OpeningCRT, openingCRTTransitionAnim));
        sceneTransitions.Add(SceneTransition.StandardCRT, new SceneTransitionData(SceneTransition.StandardCRT, standardCRTTransitionAnim));
        sceneTransitions.Add(SceneTransition.WhiteNoise, new SceneTransitionData(SceneTransition.WhiteNoise, whiteNoiseTransitionAnim));

        // Starts with OpeningCRT as the previous transition, so the first load hides it.
        previousTransitionData = sceneTransitions[SceneTransition.OpeningCRT];
    }

    public void LoadScene(SceneName sceneName, SceneTransition transitionName)
    {
        if (Singleton<MenuManager>.Instance.HasMenus())
        {
            Singleton<MenuManager>.Instance.CloseAllMenus();
        }
        StartCoroutine(LoadSceneTransition(sceneName, transitionName));
    }

    private IEnumerator LoadSceneTransition(SceneName sceneName, SceneTransition transitionName)
    {

        SceneTransitionData sceneTransitionData = sceneTransitions[transitionName];
        Debug.Log(Game.IsMultiplayer);
        Debug.Log(Game.IsMasterClient);

        // The start RPC is routed through the manager of the scene being left, and the end RPC
        // through the manager of the scene just loaded.
        if (Game.IsMultiplayer && Game.IsMasterClient)
        {
            if (SceneManager.GetActiveScene().name == SceneName.Start.ToString())
            {
                SteamLobbyManager.instance.photonView.RPC("LoadSceneTransitionOnClient", RpcTarget.Others, (int)(transitionName), false);
            }
            else if (SceneManager.GetActiveScene().name == SceneName.OnlineSetup.ToString())
            {
                Matchmaker.Instance.photonView.RPC("LoadSceneTransitionOnClient", RpcTarget.Others, (int)(transitionName), false);
            }
            else if (SceneManager.GetActiveScene().name == SceneName.Game.ToString())
            {
                GameManager.Instance.photonView.RPC("LoadSceneTransitionOnClient", RpcTarget.Others, (int)(transitionName), false);
            }
        }

        previousTransitionData.transitionAnimator.gameObject.SetActive(false);
        sceneTransitionData.transitionAnimator.gameObject.SetActive(true);


        yield return new WaitForSeconds(0.1f); // Open transition

        AsyncOperation asyncLoadLevel = SceneManager.LoadSceneAsync(sceneName.ToString(), LoadSceneMode.Single); // Loading

        // Polls every half second, so completion can be noticed up to 0.5 s late.
        while (!asyncLoadLevel.isDone)
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (Game.IsMultiplayer && Game.IsMasterClient)
        {
            if (sceneName == SceneName.Start)
            {
                SteamLobbyManager.instance.photonView.RPC("LoadSceneTransitionOnClient", RpcTarget.Others, (int)transitionName, true);
            }
            else if (sceneName == SceneName.OnlineSetup)
            {
                Matchmaker.Instance.photonView.RPC("LoadSceneTransitionOnClient", RpcTarget.Others, (int)transitionName, true);
            }
            else if (sceneName == SceneName.Game)
            {
                GameManager.Instance.photonView.RPC("LoadSceneTransitionOnClient", RpcTarget.Others, (int)transitionName, true);
            }
        }
        sceneTransitionData.transitionAnimator.SetTrigger("End"); // Close transition
        previousTransitionData = sceneTransitionData;
        if (sceneName == SceneName.Start)
        {
            SimpleMenu<MainMenu>.Show();
        }
    }

    /// <summary>
    /// With isEnd false it mirrors the opening swap; with isEnd true it fires End and records the
    /// transition.
    /// </summary>
    public void LoadSceneTransitionOnClient(int transitionName, bool isEnd)
    {
        if (Singleton<MenuManager>.Instance.HasMenus())
        {
            Singleton<MenuManager>.Instance.CloseAllMenus();
        }
        SceneTransitionData sceneTransitionData = sceneTransitions[(SceneTransition) transitionName];
        if (!isEnd)
        {
            previousTransitionData.transitionAnimator.gameObject.SetActive(false);
            sceneTransitionData.transitionAnimator.gameObject.SetActive(true);
        }
        else
        {
            sceneTransitionData.transitionAnimator.SetTrigger("End"); // Close transition
            previousTransitionData = sceneTransitionData;
        }
    }
}
