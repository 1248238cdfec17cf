// Stand-in for the game's server: what it answers to each message a client sends.
public static partial class GameServer
{
    static readonly Dictionary<string, int> CraftablePrices = new Dictionary<string, int> { { "bomb", 50 }, { "energy", 10 } };
    static readonly Dictionary<string, int> TeamPoints = new Dictionary<string, int>();
    static string eventName;

    static void Handle(Player p, object message)
    {
        switch (message)
        {
            case CTSSendClientInfo:
                var guest = World.guest.Copy();
                guest.username = "Guest" + p.SID;
                Login(p, guest);
                SendToAll(PlayersCounter());
                break;
            case CTSLoginFromJWT m:
                if (m.Jwt != null && Tokens.TryGetValue(m.Jwt, out var username))
                {
                    Login(p, World.accounts.First(a => a.username == username));
                }
                else
                {
                    Send(p, new STCLoginFail { Message = "Unknown token" });
                }

                break;
            case CTSRegister m:
                var named = p.Account ?? World.guest.Copy();
                named.username = m.Username;
                named.gender = m.Gender;
                Login(p, named);
                break;
            case CTSJoinRoom m:
                JoinRoom(p, m.Room, m.InitialX, m.InitialY);
                break;
        }

        if (p.Account == null)
        {
            return;
        }

        switch (message)
        {
            case CTSUpdatePosition m:
                p.X = m.X;
                p.Y = m.Y;
                SendToRoom(p.Room, new STCUpdatePosition { Username = p.Name, X = m.X, Y = m.Y, Speed = m.Speed, vSpeed = m.vSpeed, Ground = m.Ground, isRight = m.isRight }, p);
                break;
            case CTSSendSequencePositions m:
                if (m.Sequence?.Length > 0)
                {
                    p.X = m.Sequence[^1].X;
                    p.Y = m.Sequence[^1].Y;
                }

                SendToRoom(p.Room, new STCSendSequencePositions { Username = p.Name, Sequence = m.Sequence }, p);
                break;
            case CTSWritingRoomMessage m:
                SendToRoom(p.Room, new STCWritingRoomMessage { From = p.Name, IsWriting = m.IsWriting }, p);
                break;
            case CTSThrowBall m:
                SendToRoom(p.Room, new STCThrowBall { Username = p.Name, X = m.X, Y = m.Y, IsRightDirection = m.IsRightDirection, DirX = m.DirectionX, DirY = m.DirectionY }, p);
                break;
            case CTSSendSkinConfigUpdate m:
                p.Account.skinConfig = m.SkinConfig;
                SendToRoom(p.Room, new STCSendSkinConfigUpdate { Playername = p.Name, SkinConfig = m.SkinConfig }, p);
                break;
            case CTSSendRoomMessage m:
                SendToRoom(p.Room, new STCSendRoomMessage { Username = p.Name, Message = m.Message });
                break;
            case CTSSetPosture m:
                p.PostureId = m.PostureId;
                SendToRoom(p.Room, new STCSetPosture { Playername = p.Name, PostureId = m.PostureId });
                break;
            case CTSSendPlayerSmiley m:
                SendToRoom(p.Room, new STCSendPlayerSmiley { From = p.Name, IndexSmiley = m.IndexSmiley });
                break;
            case CTSApplyEffect m:
                var target = Find(m.Username);
                if (target != null)
                {
                    var effect = new STCApplyEffect { To = m.Username, characterEffect = m.characterEffect };
                    if (m.characterEffect?.EffectType == ApplyEffectType.SET_RESET)
                    {
                        target.Effects.Clear();
                    }
                    else
                    {
                        target.Effects.Add(effect);
                    }

                    SendToRoom(target.Room, effect);
                }

                break;
            case CTSSendPrivateMessage m:
                var to = Find(m.To);
                if (to != null)
                {
                    Send(to, new STCSendPrivateMessage { From = p.Name, Message = m.Message });
                }
                else
                {
                    Send(p, new STCSendSystemMessage { Message = "Player " + m.To + " is not connected." });
                }

                break;
            case CTSSendGlobalMessage m:
                SendToAll(new STCSendGlobalMessage { From = p.Name, Message = m.Message });
                break;
            case CTSSendStaffMessage m:
                foreach (var staff in Players.Where(s => s.Account != null && s.Account.role >= EnumUserRole.ANIMATOR))
                {
                    Send(staff, new STCSendStaffMessage { From = p.Name, Message = m.Message });
                }

                break;
            case CTSTeleportMapCommand m:
                SendTo(m.Username, new STCTeleportMapCommand { Map = m.Map, X = m.X, Y = m.Y });
                break;
            case CTSTeleportP2PCommand m:
                var destination = Find(m.UsernameTo);
                if (destination != null)
                {
                    SendTo(m.UsernameFrom, new STCTeleportP2PCommand { UsernameStaff = p.Name, UsernameTo = m.UsernameTo, Map = destination.Room, X = destination.X, Y = destination.Y });
                }

                break;
            case CTSKickCommand m:
                var kicked = Find(m.To);
                if (kicked != null)
                {
                    Send(kicked, new STCKickCommand { From = p.Name, Message = m.Message });
                    Drop(kicked);
                }

                break;
            case CTSSetPlayerTeam m:
                var member = Find(m.To);
                if (member != null)
                {
                    member.TeamColor = m.ColorTeam;
                }

                SendToAll(new STCSetPlayerTeam { From = p.Name, To = m.To, ColorTeam = m.ColorTeam });
                break;
            case CTSStartEvent m:
                eventName = m.Name;
                TeamPoints.Clear();
                SendToAll(new STCStartEvent { From = p.Name, Name = m.Name, MapName = p.Room, DurationMinutes = m.DurationMinutes });
                break;
            case CTSEndEvent:
                SendToAll(new STCEndEvent { From = p.Name, Name = eventName });
                break;
            case CTSAddPointsEvent m:
                TeamPoints[m.ToTeamColor] = TeamPoints.GetValueOrDefault(m.ToTeamColor) + m.AddedPoints;
                SendToAll(new STCAddPointsEvent { From = p.Name, TeamColor = m.ToTeamColor, AddedPoints = m.AddedPoints, TotalPoints = TeamPoints[m.ToTeamColor] });
                break;
            case CTSScoreEvent:
                var teams = Players.Where(t => t.Account != null && t.TeamColor != null && t.TeamColor != "none").GroupBy(t => t.TeamColor);
                var score = string.Join("&", teams.Select(t => t.Key + "+" + t.First().Name + "+" + TeamPoints.GetValueOrDefault(t.Key) + "+" + string.Join("$", t.Select(m => m.Name))));
                SendToAll(new STCScoreEvent { Name = eventName, DataScore = score });
                break;
            case CTSAddBotRoom m:
                if (p.Room != null)
                {
                    World.Room(p.Room).bots.Add(m.Playername);
                    SendToRoom(p.Room, BotJoin(m.Playername, p.Room, p.X, p.Y));
                }

                break;
            case CTSRemoveBotRoom m:
                if (p.Room != null && World.Room(p.Room).bots.Remove(m.Playername))
                {
                    SendToRoom(p.Room, new STCLeaveRoom { Username = m.Playername });
                }

                break;
            case CTSBuyAndPlaceCraftableItem m:
                int price = CraftablePrices.GetValueOrDefault(m.Type ?? "");
                if (price > 0 && p.Account.techtron >= price)
                {
                    p.Account.techtron -= price;
                    var bought = new STCBuyAndPlaceCraftableItem { Type = m.Type, Position = m.Position, Playername = p.Name, PriceTechtron = price };
                    if (m.Type == "energy")
                    {
                        Send(p, bought);
                    }
                    else
                    {
                        SendToRoom(p.Room, bought);
                    }
                }
                else
                {
                    Send(p, new STCSendSystemMessage { Message = "Not enough techtron." });
                }

                break;
            case CTSCommerce_BuyItemFromNPC m:
                p.Account.money -= CommonSettings.GetInventoryItemPrice(m.gain.Type, int.Parse(m.gain.Value), "BUY");
                AddItem(p.Account, int.Parse(m.gain.Value), Math.Max(1, m.gain.Quantity));
                break;
            case CTSCommerce_SellItemToNPC m:
                p.Account.money += CommonSettings.GetInventoryItemPrice(m.gain.Type, int.Parse(m.gain.Value), "SELL") * m.quantityToRemove;
                AddItem(p.Account, int.Parse(m.gain.Value), -m.quantityToRemove);
                break;
            case CTSModuleQuests_UpdatePlayerQuestProgress m:
                QuestProgress(p, m.questGlobalKey).quest_step_id = m.questStepId;
                Send(p, new STCModuleQuests_UpdatePlayerQuestsProgress { QuestsProgress = p.Account.questsProgress });
                break;
            case CTSModuleQuests_UpdatePlayerQuestFinished m:
                var row = QuestProgress(p, m.questGlobalKey);
                row.quest_step_id = m.questStepId;
                row.status = GdbCharacterQuest.STATUS_FINISHED;
                var quest = World.quests.First(q => q.quest_global_key == m.questGlobalKey);
                int xpAdded = (int)quest.settings["rewards"]["level_xp_gain"];
                int levelBefore = World.LevelOf(p.Account.xp);
                p.Account.xp += xpAdded;
                Send(p, new STCModuleQuests_UpdatePlayerQuestFinished { QuestsProgress = p.Account.questsProgress, xpTotal = p.Account.xp, xpAdded = xpAdded });
                int level = World.LevelOf(p.Account.xp);
                if (level > levelBefore)
                {
                    var levelUp = new STCLevelUp { Playername = p.Name, Level = level, PreviousLevelXP = World.LevelXP(level), NextLevelXP = World.LevelXP(level + 1) };
                    if (p.Room == null)
                    {
                        Send(p, levelUp);
                    }

                    SendToRoom(p.Room, levelUp);
                }

                break;
            case CTSSendPlayerGotHit m:
                SendToRoom(p.Room, new STCSendPlayerGotHit { HittenPlayername = m.Playername, HPDamage = World.petBallDamage });
                break;
            case CTSOpenChest m:
                var chest = p.Room == null ? null : World.Room(p.Room).chest;
                if (chest != null && chest.available)
                {
                    chest.available = false;
                    ApplyGains(p.Account, chest.gains);
                    SendToRoom(p.Room, new STCOpenChest { Username = p.Name, Gains = chest.gains });
                    string chestRoom = p.Room;
                    Later(chest.delaySeconds, () =>
                    {
                        chest.available = true;
                        SendToRoom(chestRoom, new STCSendChestAvailable { StringId = m.StringId });
                    });
                }

                break;
            case CTSRoomServerPrefabDestroy m:
                var prefab = p.Room == null ? null : World.Room(p.Room).serverPrefabs.FirstOrDefault(s => s.GOSID == m.GOSID);
                if (prefab != null)
                {
                    World.Room(p.Room).serverPrefabs.Remove(prefab);
                    ApplyGains(p.Account, prefab.gains);
                    SendToRoom(p.Room, new STCRoomServerPrefabDestroy { GOSID = m.GOSID, Gains = prefab.gains, playername = p.Name });
                }

                break;
            case CTSDecors_PlantSeedOnInteractiveDecor m:
                var spot = FindDecor(p, m.IDSID);
                if (spot != null && spot.PlantedAt == null)
                {
                    spot.RessourceSpriteId = m.RessourceSpriteId;
                    spot.PlantedAt = DateTime.UtcNow.ToString("o");
                    spot.Username = p.Name;
                    AddItem(p.Account, (int)m.RessourceSpriteId, -1);
                    SendToRoom(p.Room, new STCDecors_PlantSeedOnInteractiveDecor { IDSID = spot.IDSID, RessourceSpriteId = spot.RessourceSpriteId, PlantedAt = spot.PlantedAt, Username = spot.Username });
                }

                break;
            case CTSDecors_HarvestInteractiveDecor m:
                var plant = FindDecor(p, m.IDSID);
                if (plant?.PlantedAt != null && DateTime.UtcNow >= DateTime.Parse(plant.PlantedAt).ToUniversalTime().AddSeconds(plant.growSeconds))
                {
                    plant.RessourceSpriteId = EnumRessourcesSpriteId.NONE;
                    plant.PlantedAt = null;
                    plant.Username = null;
                    ApplyGains(p.Account, plant.rewards);
                    SendToRoom(p.Room, new STCDecors_HarvestInteractiveDecor { IDSID = plant.IDSID, Playername = p.Name, Rewards = plant.rewards });
                }

                break;
            case CTSSocketViewPlantTriggerEnter m:
                var viewPlant = p.Room == null ? null : World.Room(p.Room).socketViewPlants.FirstOrDefault(v => v.viewId == m.ViewId);
                if (viewPlant?.pet != null)
                {
                    SendToRoom(p.Room, new STCSocketViewPlantGeneratingPetTriggerEnter { Pet = viewPlant.pet });
                }
                else if (viewPlant != null)
                {
                    ApplyGains(p.Account, viewPlant.gains);
                    SendToRoom(p.Room, new STCSocketViewPlantTriggerEnter { ViewId = m.ViewId, Playername = p.Name, Gains = viewPlant.gains });
                    // The room's message only shows the icons (crediting techtron one per icon); the rest comes as a gain.
                    Send(p, new STCWinGain { Username = p.Name, Gains = viewPlant.gains });
                }

                break;
        }
    }

    static void Login(Player p, AccountRow account)
    {
        LeaveRoom(p);
        p.Account = account;
        account.itemsInventory.ForEach(i => i.playername = account.username);
        int level = World.LevelOf(account.xp);
        Send(p, new STCSendLoginInfo
        {
            User = new STCSendLoginInfo_User
            {
                Username = account.username,
                Gender = account.gender,
                Money = account.money,
                Techtron = account.techtron,
                Role = account.role,
                TeamColor = p.TeamColor,
                XP = account.xp,
                HP = 100,
                Energy = 100,
                PremiumType = EnumPremiumType.NONE,
                SkinConfig = account.skinConfig,
                Wardrobe = account.wardrobe,
                Level = level,
                PreviousLevelXP = World.LevelXP(level),
                NextLevelXP = World.LevelXP(level + 1),
                LastRoom = World.startRoom,
                LastX = World.startX,
                LastY = World.startY,
            },
            Inventory = account.inventory,
            ItemsInventory = account.itemsInventory,
            QuestsProgress = account.questsProgress,
            NextGameEventSettings = World.nextGameEvent,
        });
    }

    static void JoinRoom(Player p, string room, float x, float y)
    {
        if (p.Account == null || room == null)
        {
            return;
        }

        LeaveRoom(p);
        p.Room = room;
        p.X = x;
        p.Y = y;
        p.PostureId = null;
        foreach (var other in Players.Where(o => o != p && o.Room == room))
        {
            Send(p, PlayerJoin(other));
            Send(other, PlayerJoin(p));
        }

        var data = World.Room(room);
        foreach (var bot in data.bots)
        {
            Send(p, BotJoin(bot, room, x, y));
        }

        Send(p, new STCSendInfoRoom
        {
            RoomName = room,
            Pets = data.pets.ToArray(),
            ServerPrefabs = data.serverPrefabs.Select(s => new STCRoomServerPrefabCreate { GOSID = s.GOSID, ItemMapTypeId = s.ItemMapTypeId, RandIndex = s.RandIndex }).ToArray(),
            isPublicChestAvailable = data.chest.available,
            InteractiveDecors = data.interactiveDecors.Select(d => new STCSendInfoRoom_InteractiveDecors { IDSID = d.IDSID, RessourceSpriteId = d.RessourceSpriteId, PlantedAt = d.PlantedAt, Username = d.Username }).ToArray(),
        });
        SendToAll(PlayersCounter());
    }

    /// <summary>Tells the player's room that it left (joining another room, logging in anew, or closing).</summary>
    static void LeaveRoom(Player p)
    {
        if (p.Room != null)
        {
            SendToRoom(p.Room, new STCLeaveRoom { Username = p.Name }, p);
            p.Room = null;
        }
    }

    static STCJoinRoom PlayerJoin(Player p)
    {
        return new STCJoinRoom
        {
            RoomName = p.Room,
            Username = p.Name,
            Role = (int)p.Account.role,
            Money = p.Account.money,
            Gender = p.Account.gender,
            Level = World.LevelOf(p.Account.xp),
            SkinConfig = p.Account.skinConfig,
            X = p.X,
            Y = p.Y,
            IsRight = true,
            PremiumType = EnumPremiumType.NONE,
            Effects = p.Effects.ToArray(),
            ColorEventTeam = p.TeamColor,
            PostureId = p.PostureId,
            IsSleeping = p.PostureId == "sleep",
            IsSitting = p.PostureId == "sit",
        };
    }

    static STCJoinRoom BotJoin(string name, string room, float x, float y)
    {
        return new STCJoinRoom { RoomName = room, Username = name, Level = 1, SkinConfig = World.guest.skinConfig, X = x, Y = y, IsRight = true, Effects = new STCApplyEffect[0], ColorEventTeam = "none" };
    }

    static STCSendWorldPlayersCounter PlayersCounter()
    {
        return new STCSendWorldPlayersCounter
        {
            GameTotalPlayers = Players.Count(p => p.Account != null),
            MapPlayersCounter = Players.Where(p => p.Room != null).GroupBy(p => p.Room)
                .Select(g => new SkMapPlayersCounter { MapName = g.Key, counter = g.Count() }).ToArray(),
        };
    }

    static Player Find(string name)
    {
        return Players.FirstOrDefault(p => p.Account != null && p.Name == name);
    }

    static void SendTo(string name, object message)
    {
        var p = Find(name);
        if (p != null)
        {
            Send(p, message);
        }
    }

    static DecorRow FindDecor(Player p, string idsid)
    {
        return p.Room == null ? null : World.Room(p.Room).interactiveDecors.FirstOrDefault(d => d.IDSID == idsid);
    }

    static GdbCharacterQuest QuestProgress(Player p, string key)
    {
        var row = p.Account.questsProgress.FirstOrDefault(q => q.quest_global_key == key);
        if (row == null)
        {
            row = new GdbCharacterQuest { quest_global_key = key };
            p.Account.questsProgress.Add(row);
        }

        return row;
    }

    /// <summary>The server's copy of money, techtron and resources follows what a player wins.</summary>
    static void ApplyGains(AccountRow account, SkChestGain[] gains)
    {
        foreach (var gain in gains ?? new SkChestGain[0])
        {
            switch (gain.Type)
            {
                case "money":
                    account.money += gain.Quantity;
                    break;
                case "techtron":
                    account.techtron += gain.Quantity;
                    break;
                case "resource":
                    AddItem(account, int.Parse(gain.Value), gain.Quantity);
                    break;
            }
        }
    }

    static void AddItem(AccountRow account, int spriteId, int quantity)
    {
        var item = account.itemsInventory.FirstOrDefault(i => i.sprite_id == spriteId);
        if (item == null)
        {
            item = new GdbCharacterInventoryItem { playername = account.username, type = "resource", sprite_id = spriteId };
            account.itemsInventory.Add(item);
        }

        item.quantity += quantity;
        if (item.quantity <= 0)
        {
            account.itemsInventory.Remove(item);
        }
    }
}
