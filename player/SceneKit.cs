using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers that build the scenes' objects: plain and UI objects, texts, input fields, buttons,
/// panels, message panels and the close and open screens (one row of one tile).
/// </summary>
public static class SceneKit
{
    /// <summary>
    /// A new object under parent (null: a root object).
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A new UI object (with a RectTransform) under parent, holding a component T.
    /// </summary>
    public static T Ui<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static InputField Field(string name, Transform parent)
    {
        return Ui<InputField>(name, parent);
    }

    public static Button Button(string name, Transform parent, bool interactable = true)
    {
        Button b = Ui<Button>(name, parent);
        b.interactable = interactable;
        return b;
    }

    /// <summary>
    /// A panel (a UI object with an Image) that `send <name> SetActive true|false` shows or hides.
    /// </summary>
    public static GameObject Panel(string name, Transform parent, bool active = true)
    {
        return Ui<Image>(name, parent, active).gameObject;
    }

    /// <summary>
    /// A hidden message panel (transparent Image, ErrorMessageScript) whose child 0 is its Text.
    /// </summary>
    public static Text MessagePanel(string name, string textName, Transform parent)
    {
        Image image = Ui<Image>(name, parent, false);
        image.color = new Color(1, 1, 1, 0);
        image.gameObject.AddComponent<ErrorMessageScript>();
        return Text(textName, image.transform);
    }

    /// <summary>
    /// The hidden close screen "CanvasCloseScreen" that LoadLevel-like scripts show and wait for.
    /// </summary>
    public static GameObject CloseScreen(Transform parent = null)
    {
        GameObject go = Screen("CanvasCloseScreen", parent, false);
        go.AddComponent<CanvasCloseScreenScript>();
        return go;
    }

    /// <summary>
    /// The opening screen "CanvasOpenScreen": its tile shows until the script clears it.
    /// </summary>
    public static GameObject OpenScreen(Transform parent = null)
    {
        GameObject go = Screen("CanvasOpenScreen", parent, true);
        go.AddComponent<CanvasOpenScreenScript>();
        return go;
    }

    static GameObject Screen(string name, Transform parent, bool shown)
    {
        RectTransform rt = Ui<Canvas>(name, parent, shown).GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(1920, 1080);
        GridLayoutGroup lines = Ui<GridLayoutGroup>(name + "Lines", rt);
        GridLayoutGroup line = Ui<GridLayoutGroup>(name + "Line", lines.transform);
        Ui<Image>(name + "Tile", line.transform).enabled = shown;
        return rt.gameObject;
    }
}
