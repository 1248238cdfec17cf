using UnityEngine;

public class TooltipSourceHandler : MonoBehaviour
{
    public string text;
    public KeyCode keyCodeShortcut;
}
