// Stand-in for the engine: log, attributes, key codes, input, screen, device info and UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Log: every message is kept in Messages and written to the console.</summary>
    public static class Debug
    {
        /// <summary>Every logged message, in order (errors prefixed "Error: ").</summary>
        public static readonly List<string> Messages = new List<string>();

        public static void Log(object message) { Write(Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        static void Write(string line)
        {
            lock (Messages)
                Messages.Add(line);
            Console.WriteLine(line);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    /// <summary>Keyboard keys (engine numbering).</summary>
    public enum KeyCode
    {
        Space = 32, H = 104, L = 108, O = 111, UpArrow = 273, DownArrow = 274, F5 = 286, LeftControl = 306
    }

    /// <summary>Device languages (engine order).</summary>
    public enum SystemLanguage
    {
        English = 10, Korean = 23, Russian = 30
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    /// <summary>Input: answers what the host set for this frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }

        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static string[] GetJoystickNames() { return (string[])joysticks.Clone(); }

        /// <summary>Host: the key goes down this frame (cleared at the end of the frame).</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        /// <summary>Host: sets an axis value until changed.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>Host: the names of the connected joysticks.</summary>
        public static void SetJoystickNames(string[] names) { joysticks = names == null ? new string[0] : (string[])names.Clone(); }

        internal static void EndFrame() { pressed.Clear(); }

        /// <summary>Clears keys, axes and joysticks.</summary>
        internal static void Reset()
        {
            pressed.Clear();
            axes.Clear();
            joysticks = new string[0];
        }
    }

    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>Fixed values of a stand-in device.</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Device"; } }
        public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int maxTextureSize { get { return 8192; } }
        public static string operatingSystem { get { return "Linux"; } }
        public static bool supportsAccelerometer { get { return true; } }
        public static bool supportsGyroscope { get { return true; } }
        public static int systemMemorySize { get { return 4096; } }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of listeners invoked in the order they were added.</summary>
    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray())
                a();
        }
    }
}
