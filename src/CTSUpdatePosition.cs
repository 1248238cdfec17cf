/*
 * Serializable payload holding Username, X, Y, the int AnimName, Ground, Speed, vSpeed and
 * isRight.
 */
using System;

[Serializable]
public class CTSUpdatePosition
{
    public string Username;
    public float X;
    public float Y;
    public int AnimName;
    public bool Ground;
    public float Speed;
    public float vSpeed;
    public bool isRight;
}
