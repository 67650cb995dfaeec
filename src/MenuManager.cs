/*
 * Persistent owner of a stack of menu instances, where the top entry is the one visible and
 * receiving input. OpenMenu hides the current top, instantiates the matching prefab under this
 * object and pushes it. CloseMenu destroys the top and restores the one below along with its
 * selection. Awake keeps a single instance across scene loads and opens the first menu according
 * to the active scene name. Each frame, Escape or the Cancel button is forwarded to the top menu's
 * OnBackPressed.
 */
using Photon.Chat;
using Photon.Realtime;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MenuManager : Singleton<MenuManager>
{
    /// <summary>
    /// Menus below the top are kept but deactivated, so closing the top can bring the previous one
    /// back as it was.
    /// </summary>
    public Stack<Menu> menuStack = new Stack<Menu>();

    [SerializeField]
    public MainMenu mainMenuPrefab;
    [SerializeField]
    public NetworkConnectMenu networkConnectMenuPrefab;
    [SerializeField]
    public OptionsMenu optionsMenuPrefab;
    [SerializeField]
    public ButtonInputMenu buttonInputMenuPrefab;
    [SerializeField]
    public GameOverMenu gameOverMenuPrefab;
    [SerializeField]
    public ControlsDialogMenu controlsDialogMenuPrefab;
    [SerializeField]
    public WarningDialogMenu warningDialogMenuPrefab;

    public void Awake()
    {
        // A second manager arriving with a new scene destroys itself, so the first one and its
        // stack survive.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Scene names are matched as exact strings; any other scene starts with no menu open.
            if (SceneManager.GetActiveScene().name == "Start")
            {
                MainMenu.Show();
            }
            if (SceneManager.GetActiveScene().name == "MenuTestScene")
            {
                GameOverMenu.Show();
            }
        }
    }
    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Cancel"))
        {
            // With no menus open the key press is ignored.
            if (menuStack.Count > 0)
            {
                menuStack.Peek().OnBackPressed();
            }
        }
    }
    public void OpenMenu<T>() where T : Menu
    {
        if (menuStack.Count >0)
        {
            // The previous menu is deactivated rather than destroyed so CloseMenu can restore it.
            menuStack.Peek().gameObject.SetActive(false);
        }
            
        T menu = Instantiate<T>(GetPrefab<T>(), transform);
        menu.enableSelect = true;
        if (menu.defaultSelected != null)
        {
            // Clearing first makes the EventSystem register a fresh selection even when the
            // default object was already selected.
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(menu.defaultSelected);
        }
        menu.enableAudio = true;
        // Re-bound on every open because this object outlives scenes and Camera.main can differ
        // from scene to scene.
        GetComponent<Canvas>().worldCamera = Camera.main;
        GetComponent<Canvas>().planeDistance = 2f;
        menuStack.Push(menu);
    }

    /// <summary>
    /// Maps a menu type to its serialized prefab; a new menu type needs both a field and a branch
    /// here, or OpenMenu logs and throws MissingReferenceException.
    /// </summary>
    private T GetPrefab<T>() where T : Menu
    {
        if (typeof(T) == typeof(MainMenu))
        {
            return mainMenuPrefab as T;
        }
        if (typeof(T) == typeof(NetworkConnectMenu))
        {
            return networkConnectMenuPrefab as T;
        }
        if (typeof(T) == typeof(OptionsMenu))
        {
            return optionsMenuPrefab as T;
        }
        if (typeof(T) == typeof(ButtonInputMenu))
        {
            return buttonInputMenuPrefab as T;
        }
        if (typeof(T) == typeof(GameOverMenu))
        {
            return gameOverMenuPrefab as T;
        }
        if (typeof(T) == typeof(ControlsDialogMenu))
        {
            return controlsDialogMenuPrefab as T;
        }
        if (typeof(T) == typeof(WarningDialogMenu))
        {
            return warningDialogMenuPrefab as T;
        }

        Debug.Log("ERR: Unknown menu instance requested by MenuManager in GetPrefab<T>");
        throw new MissingReferenceException();
    }
    public void CloseMenu()
    {
        // The stack must not be empty, or Pop throws InvalidOperationException.
        Destroy(menuStack.Pop().gameObject);
        if (menuStack.Count > 0)
        {
            Menu topMenuInStack = menuStack.Peek();
            topMenuInStack.gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(null);
            // The menu's last selection wins over its default one, so focus returns to where the
            // user left it.
            if (topMenuInStack.lastSelected != null)
            {
                EventSystem.current.SetSelectedGameObject(topMenuInStack.lastSelected);
            }
            else if (topMenuInStack.defaultSelected != null)
            {
                EventSystem.current.SetSelectedGameObject(topMenuInStack.defaultSelected);
            }
        }
    }
    /// <summary>
    /// Destroys every menu without reactivating any, leaving the stack empty.
    /// </summary>
    public void CloseAllMenus()
    {
        while (menuStack.Count > 0)
        {
            Destroy(menuStack.Pop().gameObject);
        }
    }
    public bool HasMenus()
    {
        if(menuStack.Count > 0)
        {
            return true;
        }
        return false;
    }
}
