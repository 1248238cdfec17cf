/// <summary>
/// Levels that Log.show prints in brackets before each message.
/// </summary>
public enum EnumLogLevel
{
    MAIN_FUNCTION,
    DATA_RECEIVED,
    DATA_SENT
}
