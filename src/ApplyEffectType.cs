/// <summary>
/// Kinds of character effect that a CharacterEffect names for CTSApplyEffect.
/// </summary>
public enum ApplyEffectType
{
    SET_COLOR,
    SET_FLIP_VERTICAL,
    SET_MAGIC_INSECT,
    SET_OPACITY,
    SET_RESET,
    SET_SIZE
}
