/*
 * Static helpers that turn a key press into a click on a UI Button. Both skip all work while
 * CanvasInterface reports a writable area selected, so typing does not fire shortcuts. They rely
 * on Input.GetKeyDown, so they react only when called during the frame of the press.
 */
using UnityEngine;

public class ShortcutManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void ListenForShortcutOnClick(GameObject goExternalGameObjectButton, KeyCode keyCodeShortcut)
    {
        if (!CanvasInterface.IsSelectedInWritableArea())
        {
            if (goExternalGameObjectButton && goExternalGameObjectButton.activeSelf && Input.GetKeyDown(keyCodeShortcut))
            {
                // Calls the onClick listeners of the first Button in the object or its children
                // directly.
                goExternalGameObjectButton.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            }
        }
    }

    internal static void ListenForShortcutTooltipSourceHandler()
    {
        // Searches the scene on every call, even when the focus check then skips the handlers.
        TooltipSourceHandler[] tooltipSourceHandlers = GameObject.FindObjectsOfType<TooltipSourceHandler>();
        if (!CanvasInterface.IsSelectedInWritableArea())
        {
            foreach (TooltipSourceHandler sourceHandler in tooltipSourceHandlers)
            {
                if (sourceHandler.gameObject && sourceHandler.gameObject.activeSelf && Input.GetKeyDown(sourceHandler.keyCodeShortcut))
                {
                    sourceHandler.gameObject.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
                }
            }
        }
    }
}
