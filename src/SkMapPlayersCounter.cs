/*
 * A serializable pair of a map name and its counter.
 */
using System;

[Serializable]
public class SkMapPlayersCounter
{
    public string MapName;
    public int counter;
}
