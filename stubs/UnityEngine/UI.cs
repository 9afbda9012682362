// Stand-in for the engine: UI components (values are kept so a run can read them).
using UnityEngine;

namespace UnityEngine
{
    /// <summary>Fades a UI group.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of visible UI elements.</summary>
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>UI text.</summary>
    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    /// <summary>UI image of a sprite, optionally filled.</summary>
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public int fillOrigin;
    }

    /// <summary>UI image of a texture.</summary>
    public class RawImage : Graphic
    {
        public Texture texture;
    }

    /// <summary>Slider: value is kept in [minValue, maxValue].</summary>
    public class Slider : Behaviour
    {
        private float current;

        public float minValue = 0f;
        public float maxValue = 1f;
        public RectTransform fillRect;

        public float value
        {
            get { return Mathf.Clamp(current, minValue, maxValue); }
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    /// <summary>Scrollbar: value in [0, 1].</summary>
    public class Scrollbar : Behaviour
    {
        private float current;

        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp01(value); }
        }
    }

    /// <summary>Text input field.</summary>
    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }

    /// <summary>On/off toggle.</summary>
    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Routes input to the UI through its input modules.</summary>
    public class EventSystem : Behaviour
    {
    }

    /// <summary>Base of the input modules of an EventSystem.</summary>
    public class BaseInputModule : Behaviour
    {
    }

    /// <summary>Mouse and keyboard input module.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
    }

    /// <summary>Touch input module.</summary>
    public class TouchInputModule : BaseInputModule
    {
    }
}
