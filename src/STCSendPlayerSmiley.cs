/*
 * Message data: sender and index of a smiley.
 */
using System;

[Serializable]
public class STCSendPlayerSmiley
{
    public string From;
    public int IndexSmiley;
}
