/// <summary>
/// Premium types; NONE is the only member and the zero value.
/// </summary>
public enum EnumPremiumType
{
    NONE
}
