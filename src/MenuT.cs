/// <summary>
/// A menu with one live instance, opened and closed through MenuManager.
/// </summary>
public abstract class Menu<T> : Menu where T : Menu<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public static void Open()
    {
        Singleton<MenuManager>.Instance.OpenMenu<T>();
    }

    public static void Close()
    {
        Singleton<MenuManager>.Instance.CloseMenu();
    }
}
