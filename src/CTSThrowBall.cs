/*
 * Serializable payload holding the start X and Y, a facing flag and the direction's two
 * components.
 */
using System;

[Serializable]
public class CTSThrowBall
{
    public float X;
    public float Y;
    public bool IsRightDirection;
    public float DirectionX;
    public float DirectionY;
}
