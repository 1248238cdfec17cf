/// <summary>
/// Socket request types; NONE is the only member, with the value zero.
/// </summary>
public enum EnumSocketRequestType
{
    NONE
}
