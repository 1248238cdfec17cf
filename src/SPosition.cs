/*
 * Serializable 2D position; the empty constructor leaves both coordinates at zero.
 */
using System;

[Serializable]
public class SPosition
{
    public float x;
    public float y;

    public SPosition()
    {
    }

    public SPosition(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}
