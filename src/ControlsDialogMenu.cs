/// <summary>
/// Menu type with no members of its own beyond SimpleMenu.
/// </summary>
public class ControlsDialogMenu : SimpleMenu<ControlsDialogMenu>
{
}
