/// <summary>
/// Kinds of message channel; values follow declaration order from zero.
/// </summary>
public enum EnumCanalMessageType
{
    ROOM,
    GLOBAL,
    PRIVATE_MESSAGE,
    STAFF,
    SYSTEM,
    INFO_GAME,
    ERROR
}
