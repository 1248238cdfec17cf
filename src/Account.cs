/*
 * Holds the client-side state of the player's character: room position, currencies, stats, skin,
 * wardrobe, inventory and quest progress. Energy and HP stay within 0–100, techtron at most 999,
 * money at most 9999 and resource quantities at most 999. Clothing changes write into SkinConfig,
 * send it with Engine.Main.SendClass, then apply it to CharacterContainer.Mine. The FrontendOnly
 * methods change only local values and refresh PanelInventory if it exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Account
{
	public string playername;
	public int roomX;

	public int roomY;
	public string roomName;
	public int gender;
	public int money;
	public int techtron;
	public EnumUserRole role;
	public string ColorEventTeam;
    public int XP;
    public int Level;
    public int NextLevelXP;
    public int PreviousLevelXP;

    public SkSkinConfig SkinConfig = new SkSkinConfig();
    public float Energy;
    public float HP;
	public bool IsPVPMode;
	public EnumPremiumType PremiumType;
	public List<STCApplyEffect> Effects = new List<STCApplyEffect>();

	public List<GdbCharacterInventoryItem> ItemsInventory = new List<GdbCharacterInventoryItem>();

	public static string PLAYERPREFS_TOKEN_KEY = "token";
	public SkInventoryStack[] StacksInventory;
	public SkWardrobe Wardrobe;
	private List<GdbCharacterQuest> QuestsProgress;

	/// <summary>
	/// Adds v (pass a negative to drain) and clamps the result to 0–100, so Energy 95 plus 10
	/// becomes 100; returns the clamped value.
	/// </summary>
	internal float AddEnergy(float v)
	{
		Energy += v;
		if (Energy < 0)
		{
			Energy = 0;
		}

		if (Energy > 100)
		{
			Energy = 100;
		}

		return Energy;
	}

	/// <summary>
	/// Only the matching slot id changes; any other type, such as SKIN_COLOR, leaves SkinConfig as
	/// it was but still sends and applies it.
	/// </summary>
	internal void SetNewClothe(EnumClothType enumClothType, int clothId)
	{
		switch (enumClothType)
		{
			case EnumClothType.HAT:
				SkinConfig.hatId = clothId;
				break;
			case EnumClothType.HAIRCUP:
				SkinConfig.haircupId = clothId;
				break;
			case EnumClothType.GLASSES:
				SkinConfig.glassesId = clothId;
				break;
			case EnumClothType.CAPE:
				SkinConfig.capeId = clothId;
				break;
			case EnumClothType.TSHIRT:
				SkinConfig.tshirtId = clothId;
				break;
			case EnumClothType.LEFT_GLOVE:
				SkinConfig.leftGloveId = clothId;
				break;
			case EnumClothType.RIGHT_GLOVE:
				SkinConfig.rightGloveId = clothId;
				break;
			case EnumClothType.PANTS:
				SkinConfig.pantId = clothId;
				break;
			case EnumClothType.LEFT_SHOE:
				SkinConfig.leftShoeId = clothId;
				break;
			case EnumClothType.RIGHT_SHOE:
				SkinConfig.rightShoeId = clothId;
				break;
			case EnumClothType.TATTOO_FACE:
				SkinConfig.tattooId = clothId;
				break;
		}

		// The same SkinConfig instance goes to the server message and then to the local character.
		Engine.Main.SendClass(new CTSSendSkinConfigUpdate()
		{
			Playername = playername,
			SkinConfig = SkinConfig
		});
		CharacterContainer.Mine.UpdateSkinConfig(SkinConfig);
	}

	/// <summary>
	/// Only SKIN_COLOR updates anything here; any other type resends the unchanged config.
	/// </summary>
	internal void SetNewClothe(EnumClothType enumClothType, string htmlCode)
	{
		if (enumClothType == EnumClothType.SKIN_COLOR)
		{
			SkinConfig.skinColor = htmlCode;
		}

		Engine.Main.SendClass(new CTSSendSkinConfigUpdate()
		{
			Playername = playername,
			SkinConfig = SkinConfig
		});
		CharacterContainer.Mine.UpdateSkinConfig(SkinConfig);
	}

	internal float RemoveEnergy(float e)
	{
		return AddEnergy(-e);
	}

	/// <summary>
	/// Same clamping to 0–100 as AddEnergy.
	/// </summary>
	internal float AddHP(float v)
	{
		HP += v;
		if (HP < 0)
		{
			HP = 0;
		}

		if (HP > 100)
		{
			HP = 100;
		}

		return HP;
	}

	internal float RemoveHP(float e)
	{
		return AddHP(-e);
	}

	/// <summary>
	/// Exact match only; one role does not imply another.
	/// </summary>
	public bool hasRole(EnumUserRole enumUserRole)
	{
		if (this.role == enumUserRole)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Steps through the wardrobe's id strings, wrapping at both ends. With the list ["3","7","9"]
	/// and current id 9, the index goes 2+1=3 and wraps to 0, giving id 3. If the current id is
	/// below 1 or not in the list, the index starts at -1: +1 picks the first entry, -1 gives -2
	/// and wraps to the last.
	/// </summary>
	public void SetNextOrPreviousCloth(EnumClothType clothType, int oneOrMinusOne)
	{
		var clothesInWardrobe = new List<String>();
		int currentClothId = -999;
		switch (clothType)
		{
			case EnumClothType.TSHIRT:
				clothesInWardrobe = Wardrobe.tshirts;
				currentClothId = SkinConfig.tshirtId;
				break;
			case EnumClothType.PANTS:
				clothesInWardrobe = Wardrobe.pants;
				currentClothId = SkinConfig.pantId;
				break;
			case EnumClothType.HAIRCUP:
				clothesInWardrobe = Wardrobe.haircups;
				currentClothId = SkinConfig.haircupId;
				break;
			// Other types keep the empty list, so they always fall into the -1 branch below.
			default:
				break;
		}


		int currentIndex = -1;
		if (currentClothId >= 1)
		{
			currentIndex = clothesInWardrobe.FindIndex(t => t == currentClothId.ToString());
		}

		// An empty list sets the slot to -1 through the normal SetNewClothe path.
		if (clothesInWardrobe.Count <= 0)
		{
			Engine.GetAccount().SetNewClothe(clothType, -1);
			return;
		}

		currentIndex = currentIndex + oneOrMinusOne;
		if (currentIndex < 0)
		{
			currentIndex = clothesInWardrobe.Count - 1;
		}

		if (currentIndex >= clothesInWardrobe.Count)
		{
			currentIndex = 0;
		}

		Debug.Log("clothId: " + int.Parse(clothesInWardrobe[currentIndex]));
		Debug.Log("clothesInWardrobe: " + clothesInWardrobe.ToList().Count);
		// Each entry must parse as an integer, or int.Parse throws.
		Engine.GetAccount().SetNewClothe(clothType, int.Parse(clothesInWardrobe[currentIndex]));
	}

	/// <summary>
	/// Caps the total at 999 with no lower bound, then updates the top panel.
	/// </summary>
	internal void AddTechtron(int qty)
	{
		this.techtron += qty;
		if (this.techtron > 999)
			this.techtron = 999;
		CanvasInterface.Instance.panelTop.SetTechtron(this.techtron);
	}

	/// <summary>
	/// Leaves the value unchanged and returns false when there is not enough, e.g. 5 held and 8
	/// asked.
	/// </summary>
	public bool RemoveTechtron(int qty)
	{
		if (this.techtron >= qty)
		{
			this.techtron -= qty;
			if (this.techtron <= 0)
			{
				this.techtron = 0;
			}

			CanvasInterface.Instance.panelTop.SetTechtron(this.techtron);
			return true;
		}

		return false;
	}

	public void AddMoneyFrontendOnly(int moneyToAddPositive)
	{
		this.money += moneyToAddPositive;
		// Caps the balance at 9999.
		this.money = Math.Min(this.money, 9999);
		PanelInventory.Instance?.Refresh();
	}

	public void RemoveMoneyFrontendOnly(int moneyToRemovePositive)
	{
		this.money -= moneyToRemovePositive;
		// Restores the balance before throwing NoMoneyException, so a failed call changes nothing.
		if (this.money < 0)
		{
			this.money += moneyToRemovePositive;
			throw new NoMoneyException();
		}

		PanelInventory.Instance?.Refresh();
	}

	/// <summary>
	/// GetQuestsProgress returns null until this runs; every NPC is refreshed after the list is
	/// stored so they read the new list.
	/// </summary>
	internal void SetQuestsProgress(List<GdbCharacterQuest> questsProgress)
	{
		QuestsProgress = questsProgress;

		foreach (CharacterContainer npc in CharacterContainer.FindAllNPCS())
		{
			npc.RefreshQuestInfoIfNPC();
		}
	}

	internal List<GdbCharacterQuest> GetQuestsProgress()
	{
		return QuestsProgress;
	}

	internal void AddInventoryResourceItemFrontendOnly(SkChestGain[] gains)
	{
		Debug.Log("DebugStep4 ");
		Debug.Log(gains);
		foreach (var gain in gains)
		{
			// Only gains of type "resource" are added; Value is parsed as the sprite id to find or
			// create the stack.
			if (gain.Type != "resource") continue;
			
			Debug.Log(gain);
			Debug.Log("ga.Value");
			Debug.Log(gain.Value);
			Debug.Log(gain.Quantity);


			GdbCharacterInventoryItem item = ItemsInventory.Find(inventoryItem => inventoryItem.sprite_id == int.Parse(gain.Value));
			Debug.Log("DebugStep5 ");
			if (item != null)
			{
				Debug.Log("DebugStep6 ");
				item.quantity += gain.Quantity;
			}
			else
			{
				Debug.Log("DebugStep7 ");
				item = new GdbCharacterInventoryItem()
				{
					type = gain.Type,
					quantity = gain.Quantity,
					playername = playername,
					sprite_id = Int32.Parse(gain.Value)
				};
				ItemsInventory.Add(item);
			}

			// Applies to stacked and new items alike, e.g. 995 plus 10 is stored as 999.
			item.quantity = Math.Min(item.quantity, 999);
			Debug.Log("DebugStep8 ");
		}

		PanelInventory.Instance?.Refresh();
	}
	
	internal void RemoveInventoryItemFrontendOnly(EnumRessourcesSpriteId ressourceSpriteId, int quantityToRemove)
	{
		GdbCharacterInventoryItem item = ItemsInventory.Find(inventoryItem => inventoryItem.sprite_id == (int) ressourceSpriteId);
		int newQuantity=0;
		// An item not in the inventory is ignored without an error.
		if (item != null)
		{
			newQuantity = item.quantity - quantityToRemove;
			// Removing as much as or more than is held deletes the entry instead of keeping a zero
			// or negative quantity.
			if (newQuantity <= 0)
			{
				ItemsInventory.Remove(item);
			}
			else
			{
				item.quantity = newQuantity;
			}

		}
		
		PanelInventory.Instance?.Refresh();
	}
}
