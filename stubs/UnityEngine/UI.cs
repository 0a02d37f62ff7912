// Stand-in for the Unity engine's UI (UnityEngine.UI, Canvas, CanvasGroup, SVGImage), written for this project:
// the components hold their values, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Unity's FontStyle also has Normal, Bold and Italic; only BoldAndItalic is here, with Unity's
    /// value.
    /// </summary>
    public enum FontStyle { BoldAndItalic = 3 }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }

    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        public string text = "";
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void ClearOptions()
        {
            options.Clear();
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
        public int constraintCount;
    }
}

namespace Unity.VectorGraphics
{
    public class SVGImage : Graphic
    {
    }
}
