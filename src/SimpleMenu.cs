/// <summary>
/// A Menu whose Show and Hide just open and close it, and whose back press closes it.
/// </summary>
public abstract class SimpleMenu<T> : Menu<T> where T : SimpleMenu<T>
{
    public static void Show()
    {
        Open();
    }

    public static void Hide()
    {
        Close();
    }

    public override void OnBackPressed()
    {
        Hide();
    }
}
