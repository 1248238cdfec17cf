/*
 * Declares a joystick subclass that inherits everything from VariableJoystick and adds no members.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JoystickThrowBall : VariableJoystick {
}
