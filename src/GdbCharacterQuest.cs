using System;

/// <summary>
/// A player's progress in one quest.
/// </summary>
[Serializable]
public class GdbCharacterQuest
{
    public const int STATUS_FINISHED = 1;

    public string quest_global_key;
    public int quest_step_id;
    public int status;
}
