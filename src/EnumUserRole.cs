/// <summary>
/// User roles with explicit values, from GUEST at 0 up to ADMIN at 6.
/// </summary>
public enum EnumUserRole
{
    GUEST = 0,
    USER = 1,
    MEMBER = 2,
    ANIMATOR = 3,
    MODO = 4,
    SUPERMODO = 5,
    ADMIN = 6
}
