/*
 * Shows a screen-space action button that follows a world object each frame. A static registry
 * links each button to the GameObject it serves. FindOrCreate returns the registered button or,
 * when asked, instantiates and registers a new one. SetActionAndShow sets the target, parent,
 * click action and icon. Update repositions the button every frame, so a target must be set first.
 * Destroying the button removes it from the registry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMapElementActionButton : MonoBehaviour
{
    static List<UIMapElementActionButton> All = new List<UIMapElementActionButton>();

    internal GameObject gameObjectSource;

    public GameObject gameObjectIndicatorBottom;
    public GameObject gameObjectSpriteAction;
    public GameObject gameObjectShortcutInfo;
    public GameObject gameObjectButtonAction;

    Transform target;
    Func<bool> funcAction;

    public static UIMapElementActionButton FindOrCreate(GameObject gameObjectTarget, bool IsAutoCreateIfNotFoundEnabled = false)
    {
        // Find returns null when no entry matches, and Unity's bool test also treats a destroyed
        // entry as missing.
        var instance = All.Find((item)=> { return item.gameObjectSource == gameObjectTarget; });
      
        if(!instance && IsAutoCreateIfNotFoundEnabled)
        {
            instance = Instantiate(RessourcesManager.Main.UIMapElementActionButton).GetComponentInChildren<UIMapElementActionButton>();
            instance.gameObjectSource = gameObjectTarget;
            All.Add(instance);
        }


        return instance;
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        RefreshPosition();
            
    }

    void RefreshPosition()
    {
        Vector3 screenPositionTarget = Camera.main.WorldToScreenPoint(target.position);
        Vector3 screenPositionWantedPosition = new Vector3(screenPositionTarget.x, screenPositionTarget.y);
        gameObjectIndicatorBottom.SetActive(true);
        // Example: a target at screen y 200 puts the button at y 85.
        screenPositionWantedPosition.y = screenPositionTarget.y - 115;
        
        // Below 300 pixels, the inner button is lifted to local y 250 instead of 10.9.
        if(screenPositionTarget.y < 300)
        {
            gameObjectButtonAction.transform.localPosition = new Vector3(0, 250);
        }
        else
        {
            gameObjectButtonAction.transform.localPosition = new Vector3(0, 10.9f);
        }


        transform.position = new Vector3(screenPositionWantedPosition.x, screenPositionWantedPosition.y);
    }

    public void SetActionAndShow(Func<bool> onClickFunction, Transform transformTarget, Sprite RessourcesManager_SPRITE_=null)
    {
        target = transformTarget;
        
        transform.SetParent(PanelUIGame.Instance.transform);
        transform.localScale = new Vector3(1, 1, 1);
        RefreshPosition();
        funcAction = onClickFunction;
        // Old listeners are cleared so only the latest action runs.
        GetComponentInChildren<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
        // The lambda reads funcAction at click time, not when it is added.
        GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(() => { funcAction(); });
        // A null sprite falls back to the default hand icon.
        gameObjectSpriteAction.GetComponent<UnityEngine.UI.Image>().sprite = RessourcesManager_SPRITE_ ?? RessourcesManager.Main.SPRITE_MAKE_ACTION_HAND_CIRCLED;
    }



    internal void TriggerAction()
    {
        // Invoking onClick runs the same listener as a real click.
        GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
    }

    internal void HideDelete()
    {
        // OnDestroy then drops this button from All.
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        All.Remove(this);
    }
}
