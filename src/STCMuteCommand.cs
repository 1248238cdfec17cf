/*
 * Message data: who gave the mute command, and its length in seconds.
 */
using System;

[Serializable]
public class STCMuteCommand
{
    public string From;
    public int TimeSeconds;
}
