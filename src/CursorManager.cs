/*
 * Provides static cursor-change calls whose bodies do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CursorManager : MonoBehaviour
{
    public static void changeCursorToHand()
    {
    }

    public static void changeCursorToArrow()
    {
    }

}
