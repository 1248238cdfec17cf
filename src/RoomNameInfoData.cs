/// <summary>
/// A room key "Map_x_y" and its tile coordinates.
/// </summary>
public class RoomNameInfoData
{
    public int tileX;
    public int tileY;

    private string roomKeyName;

    public RoomNameInfoData(string roomKeyName)
    {
        this.roomKeyName = roomKeyName;

        var parts = roomKeyName.Split('_');
        this.tileX = int.Parse(parts[1]);
        this.tileY = int.Parse(parts[2]);
    }

    public string GetRoomKeyName()
    {
        return this.roomKeyName;
    }
}
