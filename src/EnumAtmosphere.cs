/// <summary>
/// Atmosphere modes with fixed values, carried by STCChangeAtmosphere and STCSendSecurityKey.
/// </summary>
public enum EnumAtmosphere
{
    SUN = 0,
    RAIN = 1,
    SNOW = 2,
    NIGHT = 3
}
