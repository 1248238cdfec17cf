/*
 * One movement step: position, animation, speeds, ground and posture states, facing, and the
 * milliseconds since the previous step.
 */
using System;

[Serializable]
public class SequencePosition
{
    public float X;
    public float Y;
    public int AnimName;
    public bool Ground;
    public float Speed;
    public float vSpeed;
    public bool isSwimming;
    public bool isSleeping;
    public bool isSitting;
    public bool isRight;
    public int millisecondsPassedSincePreviousSequence;
}
