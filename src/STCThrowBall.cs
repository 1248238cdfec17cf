/*
 * Message data: thrower, start point, facing side and direction; with a zero direction, MagicBall
 * flies the way the thrower faces.
 */
using System;

[Serializable]
public class STCThrowBall
{
    public string Username;
    public float X;
    public float Y;
    public bool IsRightDirection;
    public float DirX;
    public float DirY;
}
