/*
 * Serializable payload with no fields, so only its type tells it apart.
 */
using System;

[Serializable]
public class CTSEndEvent
{
}
