/*
 * Message data: a user's position, speeds, grounded state and facing.
 */
using System;

[Serializable]
public class STCUpdatePosition
{
    public string Username;
    public float X;
    public float Y;
    public float Speed;
    public float vSpeed;
    public bool Ground;
    public bool isRight;
}
