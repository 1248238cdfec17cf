/*
 * Sets up one wardrobe grid button that shows a cloth sprite or a skin color swatch and, when
 * clicked, makes the account wear that cloth or color through SetNewClothe.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonClothItemInventory : MonoBehaviour
{
	public Image ImageCloth;
	
	private string stringFrameId;

	private EnumClothType clothType;

	private void Start()
    {
    }

    /// <summary>
    /// The string is an html color code for SKIN_COLOR and an integer cloth id otherwise; int.Parse
    /// throws on a non-numeric id. Each call adds another click listener.
    /// </summary>
    public void Setup(EnumClothType pClothType, string stringClothIdOrHtmlColorCode)
    {
    	this.stringFrameId = stringClothIdOrHtmlColorCode;
    	
    	if(pClothType == EnumClothType.SKIN_COLOR)
    	{
    		Sprite circleColorSelector = ClothesManager.Main.circleColorSelector;
    		ImageCloth.sprite = circleColorSelector;
    		
    		((Graphic)ImageCloth).color = RecolorElement.htmlColorToColor(stringClothIdOrHtmlColorCode);
    		
    		(this.gameObject.GetComponent<Button>()).onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNewClothe(EnumClothType.SKIN_COLOR, stringClothIdOrHtmlColorCode);
			});
    	}
    	else
    	{
    		int clothId = int.Parse(stringClothIdOrHtmlColorCode);

    		this.clothType = pClothType;
    
			// A negative id, such as the "-1" entry the wardrobe adds, hides the image, and
			// clicking it passes that id to SetNewClothe.
			if(clothId >= 0)
			{
				((Component)ImageCloth).gameObject.SetActive(true);
				Sprite clothSprite = ClothesManager.Main.getClothSpriteById(clothType, clothId);

				ImageCloth.sprite = clothSprite;
			}
			else
			{
				ImageCloth.sprite = null;
				((Component)ImageCloth).gameObject.SetActive(false);
			}

			// Per-type tweaks move haircut images down 5 units and multiply the image's current
			// scale: 1.25 for T-shirts, pants and glasses, 1.5 for shoes and 0.85 for gloves. Only
			// the LEFT_ glove and shoe types match these checks.
			if (clothType == EnumClothType.HAIRCUP)
			{
				((Component)ImageCloth).gameObject.transform.Translate(new Vector3(0, -5));
			}

			if (clothType == EnumClothType.TSHIRT)
			{
				((Component)ImageCloth).gameObject.transform.localScale = ((Component)ImageCloth).gameObject.transform.localScale * 1.25f;
			}

			if (clothType == EnumClothType.PANTS)
			{
				((Component)ImageCloth).gameObject.transform.localScale = ((Component)ImageCloth).gameObject.transform.localScale * 1.25f;
			}

			if (clothType == EnumClothType.LEFT_SHOE)
			{
				((Component)ImageCloth).gameObject.transform.localScale = ((Component)ImageCloth).gameObject.transform.localScale * 1.5f;
			}
			if (clothType == EnumClothType.GLASSES)
			{
				((Component)ImageCloth).gameObject.transform.localScale = ((Component)ImageCloth).gameObject.transform.localScale * 1.25f;
			}

			if (clothType == EnumClothType.LEFT_GLOVE)
			{
				((Component)ImageCloth).gameObject.transform.localScale = ((Component)ImageCloth).gameObject.transform.localScale * 0.85f;
			}


			(this.gameObject.GetComponent<Button>()).onClick.AddListener(() =>
			{
				Engine.GetAccount().SetNewClothe(clothType, clothId);
			});
    	}
    }

	private void Update()
    {
    }
}
