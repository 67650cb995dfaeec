/// <summary>
/// Joystick type that adds nothing to Joystick.
/// </summary>
public class FixedJoystick : Joystick
{

}
