/*
 * Message data: the game's total players and a counter per map.
 */
using System;

[Serializable]
public class STCSendWorldPlayersCounter
{
    public int GameTotalPlayers;
    public SkMapPlayersCounter[] MapPlayersCounter;
}
