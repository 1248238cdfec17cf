/*
 * Serializable payload holding a Username and an array of SequencePosition entries.
 */
using System;

[Serializable]
public class CTSSendSequencePositions
{
    public string Username;
    public SequencePosition[] Sequence;
}
