/*
 * Controls the look of a character built from child SpriteRenderers and SkinElements: draw order,
 * colours, alpha and scale. Colours are grouped by each SkinElement's groupId and exchanged as a
 * comma-separated hex string whose i-th entry belongs to group i. SetColorsFromString applies such
 * a string as real or temporary colours, and GetCurrentColorsString reads it back.
 * ApplyCurrentColorsAsReal commits the shown colours as real ones, and RevertRealColors asks each
 * element to revert to its real colour. Every method scans the children again on each call, so
 * parts added or removed at runtime are picked up.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;


public class SkinManager : MonoBehaviour
{
    private int layerOrder = 999;

    private void Start()
    {

    }

    /// <summary>
    /// The sorting order is layerBase minus the rounded positionZ, so a larger positionZ draws
    /// further behind. With layerBase 100, positionZ 2.4 gives 98, positionZ -3 gives 103, and
    /// renderers without a SkinElement get 100.
    /// </summary>
    public void SetGlobalLayer(int layerBase)
    {
        layerOrder = layerBase;
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>().ToList())
        {
            SkinElement component = spriteRenderer.GetComponent<SkinElement>();
            int positionZforOrder = 0;
            if (component != null)
            {
                positionZforOrder = -Mathf.RoundToInt(component.positionZ);
            }
            spriteRenderer.sortingOrder = layerBase + positionZforOrder;
        }
    }

    public void SimulateRun()
    {
        // Needs an Animator on this object and sets its "Speed" parameter to 2.
        GetComponent<Animator>().SetFloat("Speed", 2f);
    }

    public void SetColorsFromString(string colorsString, bool isRealColors = true)
    {
        // A null or empty string leaves every colour unchanged.
        if (colorsString == null || colorsString == "")
        {
            return;
        }
        // "a,b,c" gives group 0 colour a, group 1 colour b and group 2 colour c. Entries without a
        // matching group change nothing, and groups beyond the string's length keep their colour.
        var colors = colorsString.Split(',');
        for (int i = 0; i < colors.Length; i++)
        {
            var skinElements = GetComponentsInChildren<SkinElement>().ToList().FindAll(t => t.groupId == i);
            foreach (var skinElement in skinElements)
            {
                if (isRealColors == true)
                {
                    skinElement.SetRealColorHex(colors[i]);
                }
                else
                {
                    skinElement.SetTempColorHex(colors[i]);
                }
            }
        }
    }

    /// <summary>
    /// Returns the highest groupId plus one, so gaps count: ids 0, 1 and 3 give 4. With no
    /// elements, or only negative ids, the result is 1.
    /// </summary>
    public int CountColorGroups()
    {
        var countGroupes = 0;
        var skinElements = GetComponentsInChildren<SkinElement>();
        foreach (var skinElement in skinElements)
        {
            if (skinElement.groupId > countGroupes)
            {
                countGroupes = skinElement.groupId;
            }
        }
        return countGroupes + 1;
    }

    public void RevertRealColors()
    {
        var skinElements = GetComponentsInChildren<SkinElement>();
        foreach (var skinElement in skinElements)
        {
            skinElement.RevertRealColor();
        }
    }

    /// <summary>
    /// Produces one random value per group, with Random.Range's upper bound of 999999 excluded.
    /// Each is converted to hex through UtilsUnity and applied only as a temporary colour.
    /// </summary>
    public void GenerateRandomTemporaryColor()
    {
        var colorsHex = new List<string> { };
        var countGroupes = CountColorGroups();
        for (int i = 0; i < countGroupes; i++)
        {
            colorsHex.Add(UtilsUnity.ToHex(UtilsUnity.ToColor(Random.Range(0, 999999))));
        }
        SetColorsFromString(string.Join(",", colorsHex.ToArray()), false);
    }

    public void ApplyCurrentColorsAsReal()
    {
        // Commits whatever each element's SpriteRenderer shows right now, temporary colour
        // included, as its real colour. Each SkinElement object needs a SpriteRenderer.
        var skinElements = GetComponentsInChildren<SkinElement>();
        foreach (var skinElement in skinElements)
        {
            skinElement.SetRealColor(skinElement.GetComponent<SpriteRenderer>().color);
        }
    }

    public string GetCurrentColorsString()
    {
        var colorsHex = GetCurrentColorsAsStringList();
        string result = string.Join(",", colorsHex.ToArray());
        return result;
    }

    private List<string> GetCurrentColorsAsStringList()
    {
        var colorsHex = new List<string> { };
        var skinElements = GetComponentsInChildren<SkinElement>();
        var countGroupes = CountColorGroups();
        for (int i = 0; i < countGroupes; i++)
        {
            // Reads only the first element of each group, assuming all members of a group share a
            // colour. A group id with no element keeps its place with white.
            var groupSkinElements = skinElements.ToList().Find(t => t.groupId == i);
            colorsHex.Add(UtilsUnity.ToHex(groupSkinElements ? groupSkinElements.GetCurrentSeeingColor() : Color.white));
        }
        return colorsHex;
    }
    /// <summary>
    /// Same per-group reading as GetCurrentColorsAsStringList, returning Color values instead of
    /// hex strings.
    /// </summary>
    public List<Color> GetCurrentColors()
    {
        var colorsHex = new List<Color> { };
        var skinElements = GetComponentsInChildren<SkinElement>();
        var countGroupes = CountColorGroups();
        for (int i = 0; i < countGroupes; i++)
        {
            var groupSkinElements = skinElements.ToList().Find(t => t.groupId == i);
            colorsHex.Add(groupSkinElements ? groupSkinElements.GetCurrentSeeingColor() : Color.white);
        }
        return colorsHex;
    }


    public void ChangeValuesZInAnimation()
    {
    }

    /// <summary>
    /// Replaces only the alpha of every child renderer, including those tagged "ColorFixed", and
    /// keeps their RGB.
    /// </summary>
    public void ApplyGlobalAlpha(float floatValue)
    {
        var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRenderers)
        {

            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, floatValue);

        }
    }

    /// <summary>
    /// Overwrites the full colour, alpha included, on every child renderer except objects tagged
    /// "ColorFixed". It writes to the renderers directly rather than through SkinElement.
    /// </summary>
    public void ApplyGlobalTempColor(Color color)
    {
        var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRenderers)
        {
            if (spriteRenderer.gameObject.tag == "ColorFixed")
            {
                continue;
            }
            spriteRenderer.color = color;
        }
    }
    /// <summary>
    /// Sets the x and y local scale of each renderer's own transform and leaves z alone. A renderer
    /// nested under another renderer's transform ends up scaled by the product, so 0.5 yields 0.25
    /// on screen.
    /// </summary>
    public void ApplyIndependantScaleClips(float floatValue)
    {
        foreach (SpriteRenderer groupSliderRenderer in GetComponentsInChildren<SpriteRenderer>().ToList())
        {
            var modelItem = groupSliderRenderer.transform;
            Vector3 localScale = modelItem.localScale;
            localScale.x = floatValue;
            localScale.y = floatValue;
            modelItem.localScale = localScale;
        }
    }





}
