// Stand-in for the game's server: its world (world.json), loaded at start and changed as players play.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static partial class GameServer
{
    public class WorldData
    {
        public string startRoom;
        public float startX;
        public float startY;
        public float minimumClientVersion;
        public EnumAtmosphere atmosphere;
        public float petBallDamage;
        /// <summary>XP at which each level starts: levels[0] is level 1.</summary>
        public int[] levels;
        public RaNpcs[] npcs;
        public QuestRow[] quests;
        public RaNextGameEventSettings nextGameEvent;
        public AccountRow guest;
        public List<AccountRow> accounts;
        public Dictionary<string, RoomData> rooms;

        public static WorldData Load(string path)
        {
            return JsonConvert.DeserializeObject<WorldData>(File.ReadAllText(path));
        }

        public RoomData Room(string name)
        {
            if (!rooms.TryGetValue(name, out var room))
            {
                room = rooms[name] = new RoomData();
            }

            return room;
        }

        public int LevelOf(int xp)
        {
            return Math.Max(1, levels.Count(l => l <= xp));
        }

        public int LevelXP(int level)
        {
            return levels[Math.Clamp(level - 1, 0, levels.Length - 1)];
        }

        public RaQuests[] QuestsRows()
        {
            return quests.Select(q => new RaQuests
            {
                uuid = q.uuid,
                quest_global_key = q.quest_global_key,
                quest_uuid_required = q.quest_uuid_required,
                min_player_level_required = q.min_player_level_required,
                objective_en = q.objective_en,
                objective_fr = q.objective_fr,
                settings = q.settings.ToString(Formatting.None),
            }).ToArray();
        }
    }

    /// <summary>A quest row whose settings are written as JSON in world.json (the client gets them as a string).</summary>
    public class QuestRow
    {
        public string uuid;
        public string quest_global_key;
        public string quest_uuid_required;
        public int? min_player_level_required;
        public string objective_en;
        public string objective_fr;
        public JObject settings;
    }

    public class AccountRow
    {
        public string username;
        public string password;
        public EnumUserRole role;
        public int gender;
        public int money;
        public int techtron;
        public int xp;
        public SkSkinConfig skinConfig = new SkSkinConfig();
        public SkWardrobe wardrobe = new SkWardrobe();
        public SkInventoryStack[] inventory = new SkInventoryStack[0];
        public List<GdbCharacterInventoryItem> itemsInventory = new List<GdbCharacterInventoryItem>();
        public List<GdbCharacterQuest> questsProgress = new List<GdbCharacterQuest>();

        public AccountRow Copy()
        {
            return JsonConvert.DeserializeObject<AccountRow>(JsonConvert.SerializeObject(this));
        }
    }

    public class RoomData
    {
        public List<STCSendInfoRoom_WildPets> pets = new List<STCSendInfoRoom_WildPets>();
        public List<PrefabRow> serverPrefabs = new List<PrefabRow>();
        public ChestRow chest = new ChestRow();
        public List<DecorRow> interactiveDecors = new List<DecorRow>();
        public List<PlantRow> socketViewPlants = new List<PlantRow>();
        [JsonIgnore]
        public List<string> bots = new List<string>();
    }

    public class PrefabRow
    {
        public string GOSID;
        public SkRoomServerPrefabTypeId ItemMapTypeId;
        public int RandIndex;
        public SkChestGain[] gains = new SkChestGain[0];
    }

    public class ChestRow
    {
        public bool available;
        public int delaySeconds;
        public SkChestGain[] gains = new SkChestGain[0];
    }

    public class DecorRow
    {
        public string IDSID;
        public EnumRessourcesSpriteId RessourceSpriteId = EnumRessourcesSpriteId.NONE;
        public string PlantedAt;
        public string Username;
        public int growSeconds;
        public SkChestGain[] rewards = new SkChestGain[0];
    }

    /// <summary>A plant of a socket view: touching it gives gains, or makes a pet appear.</summary>
    public class PlantRow
    {
        public int viewId;
        public SkChestGain[] gains;
        public STCSendInfoRoom_WildPets pet;
    }
}
