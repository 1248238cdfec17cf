/*
 * Sets up one inventory slot. Setup records a gain with a type, a quantity and a sprite id, and
 * hides both action buttons. It shows the quantity label, item image and background only when
 * their conditions hold. SetupButtonAction then shows both buttons and wires them to one callback
 * that receives this slot's GameObject, so it must run after Setup.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UIInventoryItem : MonoBehaviour
{
    public GameObject goTextQuantity;
    public GameObject goSpriteItem;
    public GameObject goBg;
    public GameObject goButtonAction;
    public GameObject goSpriteActionIcon;
    public GameObject goButtonActionWithText;

    private SkChestGain _SkChestGain;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public SkChestGain GetSkChestGain()
    {
        return _SkChestGain;
    }

    public void SetupButtonAction(Sprite RessourcesManager_SPRITE_, Func<GameObject, bool> funcButtonAction, string textButtonAction)
    {
        goButtonAction.SetActive(true);
        // Listeners are added without clearing, so each call adds another handler to both buttons.
        goButtonAction.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => funcButtonAction(gameObject));
        goSpriteActionIcon.GetComponent<UnityEngine.UI.Image>().sprite = RessourcesManager_SPRITE_;
        
        goButtonActionWithText.SetActive(true);
        goButtonActionWithText.GetComponentInChildren<TextMeshProUGUI>().text = textButtonAction;
        goButtonActionWithText.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=> funcButtonAction(gameObject));
    }

    public void Setup(string SkChestGain_TYPE_, int quantity, int spriteId, bool hasBackground = true)
    {
        goButtonAction.SetActive(false);
        goButtonActionWithText.SetActive(false);
        // Types other than "resource" only log an error; the setup still continues with them.
        if(SkChestGain_TYPE_ != "resource")
        {
            Debug.LogError("Setup(string type, int quantity, int spriteId) { type " + SkChestGain_TYPE_ + " not supported ");
        }
            
        // The sprite id is stored as text, so 7 becomes "7".
        _SkChestGain = new SkChestGain() { Type = SkChestGain_TYPE_, Quantity = quantity, Value = spriteId+"" };
        goTextQuantity.SetActive(false);
        // A quantity of 1, 0 or less leaves the label hidden.
        if (quantity > 1)
        {
            goTextQuantity.SetActive(true);
            goTextQuantity.GetComponent<TextMeshProUGUI>().text = quantity+"";
        }
            
        goSpriteItem.SetActive(false);
        Sprite sprite = InventoryItemsManager.GetSpriteByTypeAndItemId(SkChestGain_TYPE_, spriteId);
        // A failed lookup returns null and leaves the image hidden.
        if(sprite!= null)
        {
            goSpriteItem.SetActive(true);
            goSpriteItem.GetComponent<UnityEngine.UI.Image>().sprite = sprite;
        }
           
       goBg.SetActive(false);
        if(hasBackground)
        {
            goBg.SetActive(true);
        }
    }
}
