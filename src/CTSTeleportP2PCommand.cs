/*
 * Serializable payload naming two users, UsernameFrom and UsernameTo.
 */
using System;

[Serializable]
public class CTSTeleportP2PCommand
{
    public string UsernameFrom;
    public string UsernameTo;
}
