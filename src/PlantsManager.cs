public static class PlantsManager
{
    public static void SetInteractiveDecorsInRoom(STCSendInfoRoom_InteractiveDecors[] interactiveDecors)
    {
    }
}
