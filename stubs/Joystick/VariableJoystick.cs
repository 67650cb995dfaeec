// Stand-in for the joystick pack's VariableJoystick, written from its caller JoystickPlayerExample (it reads only Horizontal and Vertical).
public class VariableJoystick : Joystick
{
}
