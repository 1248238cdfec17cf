/*
 * Message data: the XP just added and the resulting total.
 */
using System;

[Serializable]
public class STCAddXP
{
    public int XPTotal;
    public int XPAdded;
}
