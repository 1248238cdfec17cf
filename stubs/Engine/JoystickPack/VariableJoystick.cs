// Stand-in for Joystick Pack's VariableJoystick (global namespace): the joystick the game places (fixed
// mode); all its behaviour is Joystick's.
public class VariableJoystick : Joystick
{
}
