/*
 * Serializable payload holding the sender in From and the smiley's index.
 */
using System;

[Serializable]
public class CTSSendPlayerSmiley
{
    public string From;
    public int IndexSmiley;
}
