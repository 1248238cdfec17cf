// The editor's part: what Unity's scene and prefab editor would do by hand (create objects, add
// components, fill inspector fields), as short helpers for the scene and prefab builders.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Make
{
    public static GameObject Go(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    public static GameObject Go(string name, GameObject parent, Vector3 localPosition, params Type[] components)
    {
        var go = Go(name, parent, components);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A UI object: it carries a RectTransform, then the given components.</summary>
    public static GameObject Ui(string name, GameObject parent, params Type[] components)
    {
        return Go(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
    }

    public static GameObject Txt(string name, GameObject parent, string text = "")
    {
        var go = Ui(name, parent, typeof(Text));
        go.GetComponent<Text>().text = text;
        return go;
    }

    public static GameObject Tmp(string name, GameObject parent)
    {
        return Ui(name, parent, typeof(TextMeshProUGUI));
    }

    public static GameObject Img(string name, GameObject parent)
    {
        var go = Ui(name, parent, typeof(Image));
        go.GetComponent<Image>().sprite = Art.Blank;
        return go;
    }

    /// <summary>An image with a Button and a Text label child.</summary>
    public static GameObject Btn(string name, GameObject parent, params Type[] components)
    {
        var go = Ui(name, parent, new[] { typeof(Image), typeof(Button) }.Concat(components).ToArray());
        Txt("Text", go);
        return go;
    }

    /// <summary>A Button whose label is a TextMeshPro text.</summary>
    public static GameObject BtnTmp(string name, GameObject parent)
    {
        var go = Ui(name, parent, typeof(Image), typeof(Button));
        Tmp("Text", go);
        return go;
    }

    /// <summary>An InputField with its placeholder and text children.</summary>
    public static GameObject Field(string name, GameObject parent)
    {
        var go = Ui(name, parent, typeof(Image), typeof(InputField));
        go.GetComponent<InputField>().placeholder = Txt("Placeholder", go).GetComponent<Text>();
        Txt("Text", go);
        return go;
    }

    public static GameObject Grid(string name, GameObject parent)
    {
        return Ui(name, parent, typeof(GridLayoutGroup));
    }

    /// <summary>A panel (its CanvasGroup comes with PanelBase), with a close button when asked.</summary>
    public static T Panel<T>(string name, GameObject parent, bool closeButton = true) where T : Component
    {
        var go = Ui(name, parent, typeof(Image));
        var panel = go.AddComponent<T>();
        if (closeButton)
        {
            Btn("ButtonClose", go, typeof(ButtonClose));
        }
        return panel;
    }

    public static void Size(GameObject go, float width, float height)
    {
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
    }

    /// <summary>Fills a private [SerializeField] field, as the inspector does.</summary>
    public static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .SetValue(component, value);
    }
}
