/// <summary>
/// Item ids; the only member, SEED_ECALUPTOS, has the value zero.
/// </summary>
public enum EnumItemId
{
    SEED_ECALUPTOS
}
