public static class PlantsManager
{
    /// <summary>
    /// Gives each decor of the room info its planted state; rows without their decor in the scene
    /// are skipped.
    /// </summary>
    public static void SetInteractiveDecorsInRoom(STCSendInfoRoom_InteractiveDecors[] interactiveDecors)
    {
        foreach (var item in interactiveDecors)
        {
            var decor = InteractiveDecorSID.Find(item.IDSID);
            if (decor)
            {
                decor.GetComponentInChildren<PlayerPlant>().Setup(item.RessourceSpriteId, item.PlantedAt, item.Username);
            }
        }
    }
}
