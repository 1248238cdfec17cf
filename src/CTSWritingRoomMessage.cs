/*
 * Serializable payload with two flags, IsMobile and IsWriting.
 */
using System;

[Serializable]
public class CTSWritingRoomMessage
{
    public bool IsMobile;
    public bool IsWriting;
}
