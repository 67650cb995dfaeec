/// <summary>
/// Asks before leaving. Confirming tells the menu below through its leaveConfirmed method.
/// </summary>
public class WarningDialogMenu : SimpleMenu<WarningDialogMenu>
{
    public void OnConfirmPressed()
    {
        Hide();
        Singleton<MenuManager>.Instance.menuStack.Peek().SendMessage("leaveConfirmed");
    }

    public void OnCancelPressed()
    {
        Hide();
    }
}
