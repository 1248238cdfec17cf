/*
 * Drives a wardrobe panel in one of two layouts, chosen by whether goGridLayout is assigned. With
 * a grid, Start wires the category buttons, and each one sets currentClothType and calls Refresh.
 * Refresh rebuilds the grid with one inventory button per entry, taken from the account's
 * wardrobe, from every existing cloth of that type after UnlockAll, or from the enabled skin
 * colors. Without a grid, Start instead wires left, right and hide buttons for haircut, T-shirt
 * and pants. These change the account's worn cloth directly and then return focus to the game
 * view.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class PanelWardrobe : PanelBase
{
	/// <summary>
	/// Arrow, hide and label objects for the layout without a grid; Start uses them only when
	/// goGridLayout is unassigned, and reads each one without a null check.
	/// </summary>
	public GameObject goTshirtButtonLeft;
	public GameObject goTshirtButtonRight;
	public GameObject goTshirtButtonHide;
	public GameObject goTshirtLabel;
	
	public GameObject goPantButtonLeft;
	public GameObject goPantButtonRight;
	public GameObject goPantButtonHide;
	public GameObject goPantLabel;

    public GameObject goHaircupButtonLeft;
    public GameObject goHaircupButtonRight;
    public GameObject goHaircupButtonHide;
    public GameObject goHaircupLabel;

    /// <summary>
    /// When assigned, selects the grid layout: Refresh fills it, and Start wires the category
    /// buttons instead of the arrow buttons.
    /// </summary>
    public GameObject goGridLayout;

	/// <summary>
	/// Category buttons; Start skips any that is unassigned. The gloves and shoes buttons select
	/// the LEFT_ glove and shoe types.
	/// </summary>
	public GameObject goButtonSkinColorCategory;
	public GameObject goButtonTattoosCategory;
	public GameObject goButtonHatsCategory;
	public GameObject goButtonHairsCategory;
	public GameObject goButtonGlassesCategory;
	public GameObject goButtonCapesCategory;
	public GameObject goButtonTShirtCategory;
	public GameObject goButtonGlovesCategory;
	public GameObject goButtonPantsCategory;
	public GameObject goButtonShoesCategory;

    /// <summary>
    /// Category Refresh shows until a category button changes it.
    /// </summary>
    private EnumClothType currentClothType = EnumClothType.HAIRCUP;

    //If true, panel wardrobe will display all existing clothes
    private bool isUnlockedAll = false;

    /// <summary>
    /// Builds id strings from 1 up to one less than the number of clothes ClothesManager holds for
    /// the type, so id 0 is not listed; with 5 clothes it returns "1" to "4".
    /// </summary>
    private List<string> GetExistingClothesList(EnumClothType clothType)
    {
        int clothesNumber = ClothesManager.Main.clothesTypes.Find(clothes => clothes.ClothType == clothType).clothes.Count;

        List<string> clothesList = new List<string>();
        for(int clothId = 1; clothId < clothesNumber; clothId++)
        {
            clothesList.Add(clothId.ToString());
        }

        return clothesList;
    }

	/// <summary>
	/// Resets the game area zoom when the panel hides, skipping it when Engine.Main is not set.
	/// </summary>
	public override void OnHide ()
	{
		if (Engine.Main)
		{
			Engine.Main.ResetRealGameAreaZoomPixelsPerUnit();
		}
	}

	/// <summary>
	/// Clears the grid and recreates one button per entry of the current category; without
	/// goGridLayout nothing happens.
	/// </summary>
	public void Refresh()
	{
		if (goGridLayout)
		{
			// Removing the old buttons first keeps buttons from an earlier category or refresh
			// from piling up in the grid.
			UtilsUnity.DeleteAllChildren(goGridLayout);

            List<string> clothesList = null;
            // Uses the account's owned list unless isUnlockedAll is set, in which case it uses
            // every existing id of the type. Left and right gloves share Wardrobe.gloves, and left
            // and right shoes share Wardrobe.shoes. Face tattoos always list every existing id,
            // and skin color lists the enabled color codes instead of ids.
            switch (currentClothType)
            {
                case EnumClothType.HAT:
                    clothesList = Engine.GetAccount().Wardrobe.hats;
                    if(isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.HAT);
                    }
                    break;
                case EnumClothType.HAIRCUP:
                    clothesList = Engine.GetAccount().Wardrobe.haircups;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.HAIRCUP);
                    }
                    break;
                case EnumClothType.GLASSES:
                    clothesList = Engine.GetAccount().Wardrobe.glasses;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.GLASSES);
                    }
                    break;
                case EnumClothType.CAPE:
                    clothesList = Engine.GetAccount().Wardrobe.capes;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.CAPE);
                    }
                    break;
                case EnumClothType.TSHIRT:
                    clothesList = Engine.GetAccount().Wardrobe.tshirts;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.TSHIRT);
                    }
                    break;
                case EnumClothType.LEFT_GLOVE:
                    clothesList = Engine.GetAccount().Wardrobe.gloves;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.LEFT_GLOVE);
                    }
                    break;
                case EnumClothType.RIGHT_GLOVE:
                    clothesList = Engine.GetAccount().Wardrobe.gloves;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.RIGHT_GLOVE);
                    }
                    break;
                case EnumClothType.PANTS:
                    clothesList = Engine.GetAccount().Wardrobe.pants;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.PANTS);
                    }
                    break;
                case EnumClothType.LEFT_SHOE:
                    clothesList = Engine.GetAccount().Wardrobe.shoes;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.LEFT_SHOE);
                    }
                    break;
                case EnumClothType.RIGHT_SHOE:
                    clothesList = Engine.GetAccount().Wardrobe.shoes;
                    if (isUnlockedAll)
                    {
                        clothesList = GetExistingClothesList(EnumClothType.RIGHT_SHOE);
                    }
                    break;
                case EnumClothType.TATTOO_FACE:
                    clothesList = GetExistingClothesList(EnumClothType.TATTOO_FACE);
                    break;
                case EnumClothType.SKIN_COLOR:
                    clothesList = CommonSettings.SKIN_COLORS_ENABLED_LIST.ToList();
                    break;
                // Any other type leaves clothesList null, so the grid stays empty.
                default:
                    break;
            }

			if (clothesList != null)
			{
				// Starting at -1 adds a leading button for id "-1", the same value the hide
				// buttons pass to SetNewClothe, ahead of the real entries; skin colors start at 0
				// because every entry is a color. For three owned hats this gives four buttons:
				// "-1", then indices 0 to 2.
				int min = -1;
				if (this.currentClothType == EnumClothType.SKIN_COLOR)
				{
					min = 0;
				}
				
				for(int i = min; i < clothesList.Count; i++)
				{
					GameObject goButtonCloth = GameObject.Instantiate(RessourcesManager.Main.UIButtonClothItemInventory);
					
					goButtonCloth.GetComponent<UIButtonClothItemInventory>().Setup(this.currentClothType, i == -1 ? "-1" : clothesList[i]);
					
					// Only administrators get a tooltip with the id and its chest level, and the
					// "-1" entry and skin color codes are left out because they are not parsed as
					// cloth ids.
					if(this.currentClothType != EnumClothType.SKIN_COLOR && i > -1)
					{
						if(Engine.GetAccount().hasRole(EnumUserRole.ADMIN))
						{
							string stringClothId = clothesList[i];
							goButtonCloth.GetComponent<TooltipSourceHandler>().text = string.Format("Cloth ID: {0}\nRequired Level for Chest: {1}",
								stringClothId,
								CommonSettings.getLevelForChestCloth(this.currentClothType, int.Parse(stringClothId))
							);
						}
					}
					
					// Parenting to the grid lets its layout place the button; SetParent keeps the
					// world scale by default, so the local scale is set back to 1 afterwards.
					goButtonCloth.transform.SetParent(goGridLayout.transform);
					goButtonCloth.transform.localScale = new Vector3(1, 1, 1);
				}
			}
		}
    }

	private void Update()
	{
	}

	/// <summary>
	/// Adds each listener once; every category listener sets the category before calling Refresh so
	/// the grid matches the button pressed.
	/// </summary>
	private void Start()
	{
		if (goGridLayout)
		{
			if (goButtonTattoosCategory)
			{
				goButtonTattoosCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.TATTOO_FACE;
					Refresh();
				});
			}

			if (goButtonHatsCategory)
			{
				goButtonHatsCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.HAT;
					Refresh();
				});
			}

			if (goButtonHairsCategory)
			{
				goButtonHairsCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.HAIRCUP;
					Refresh();
				});
			}

			if (goButtonGlassesCategory)
			{
				goButtonGlassesCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.GLASSES;
					Refresh();
				});
			}

			if (goButtonCapesCategory)
			{
				goButtonCapesCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.CAPE;
					Refresh();
				});
			}

			if (goButtonTShirtCategory)
			{
				goButtonTShirtCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.TSHIRT;
					Refresh();
				});
			}

			if (goButtonGlovesCategory)
			{
				goButtonGlovesCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.LEFT_GLOVE;
					Refresh();
				});
			}

			if (goButtonPantsCategory)
			{
				goButtonPantsCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.PANTS;
					Refresh();
				});
			}

			if (goButtonShoesCategory)
			{
				goButtonShoesCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.LEFT_SHOE;
					Refresh();
				});
			}

			if (goButtonSkinColorCategory)
			{
				goButtonSkinColorCategory.GetComponent<Button>().onClick.AddListener(() =>
				{
					this.currentClothType = EnumClothType.SKIN_COLOR;
					Refresh();
				});
			}
		}
		else
		{
			goTshirtLabel.GetComponent<Text>().text = Translate.Get("Tshirt");
			goPantLabel.GetComponent<Text>().text = Translate.Get("Pants");
            goHaircupLabel.GetComponent<Text>().text = Translate.Get("Haircup");

            // Arrow buttons step the worn cloth back (-1) or forward (1) through
            // SetNextOrPreviousCloth, and each click then calls FocusGameView.
            goHaircupButtonLeft.GetComponent<Button>().onClick.AddListener(() =>
            {
                Engine.GetAccount().SetNextOrPreviousCloth(EnumClothType.HAIRCUP, -1);
                Engine.Main.FocusGameView();
            });

            goHaircupButtonRight.GetComponent<Button>().onClick.AddListener(() =>
            {
                Engine.GetAccount().SetNextOrPreviousCloth(EnumClothType.HAIRCUP, 1);
                Engine.Main.FocusGameView();
            });

            goTshirtButtonLeft.GetComponent<Button>().onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNextOrPreviousCloth(EnumClothType.TSHIRT, -1);
				Engine.Main.FocusGameView();
			});

			goTshirtButtonRight.GetComponent<Button>().onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNextOrPreviousCloth(EnumClothType.TSHIRT, 1);
				Engine.Main.FocusGameView();
			});

			goPantButtonLeft.GetComponent<Button>().onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNextOrPreviousCloth(EnumClothType.PANTS, -1);
				Engine.Main.FocusGameView();
			});

			goPantButtonRight.GetComponent<Button>().onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNextOrPreviousCloth(EnumClothType.PANTS, 1);
				Engine.Main.FocusGameView();
			});

			// Hide buttons pass -1 to SetNewClothe for their type.
			goTshirtButtonHide.GetComponent<Button>().onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNewClothe(EnumClothType.TSHIRT, -1);
				Engine.Main.FocusGameView();
			});

			goPantButtonHide.GetComponent<Button>().onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNewClothe(EnumClothType.PANTS, -1);
				Engine.Main.FocusGameView();
			});

            goHaircupButtonHide.GetComponent<Button>().onClick.AddListener(() =>
            {
                Engine.GetAccount().SetNewClothe(EnumClothType.HAIRCUP, -1);
                Engine.Main.FocusGameView();
            });
        }
	}

    /// <summary>
    /// Switches to listing every existing cloth and rebuilds the grid at once; this class never
    /// clears the flag, so it holds for the rest of the panel's life.
    /// </summary>
    internal void UnlockAll()
    {
        this.isUnlockedAll = true;
        this.Refresh();
    }
}
