/// <summary>
/// Enumerates prefab type ids; GIFT_FROM_SKY, valued 0, is its only member.
/// </summary>
public enum SkRoomServerPrefabTypeId
{
    GIFT_FROM_SKY = 0
}
