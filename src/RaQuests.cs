/*
 * Serializable quest row; min_player_level_required is nullable, so a quest can have no level
 * requirement.
 */
using System;

[Serializable]
public class RaQuests
{
    public string uuid;
    public string quest_global_key;
    public string quest_uuid_required;
    public int? min_player_level_required;
    public string objective_en;
    public string objective_fr;
    public string settings;
}
