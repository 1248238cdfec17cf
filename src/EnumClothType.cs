/// <summary>
/// Kinds of clothing slot; UNKNOW, declared first, is the zero value.
/// </summary>
public enum EnumClothType
{
    UNKNOW,
    HAT,
    HAIRCUP,
    GLASSES,
    CAPE,
    TSHIRT,
    LEFT_GLOVE,
    RIGHT_GLOVE,
    PANTS,
    LEFT_SHOE,
    RIGHT_SHOE,
    TATTOO_FACE,
    SKIN_COLOR
}
