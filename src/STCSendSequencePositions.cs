/*
 * Message data: a user's movement as a series of timed positions.
 */
using System;

[Serializable]
public class STCSendSequencePositions
{
    public string Username;
    public SequencePosition[] Sequence;
}
