// Stand-in for the headset SDK: the headset touchpad; the host raises touches with Raise.
using System;

/// <summary>
/// Sends touchpad gestures to the subscribers of TouchHandler.
/// </summary>
public static class OVRTouchpad
{
    public enum TouchEvent
    {
        SingleTap,
        Left,
        Right,
        Up,
        Down,
        StartHold,
        StopHold
    }

    /// <summary>The gesture sent with each TouchHandler call.</summary>
    public class TouchArgs : EventArgs
    {
        public TouchEvent TouchType;
    }

    public static event EventHandler TouchHandler;

    /// <summary>Sets the touchpad up; here there is no device to open.</summary>
    public static void Create()
    {
    }

    /// <summary>Host side: the player makes a gesture on the touchpad.</summary>
    public static void Raise(TouchEvent touch)
    {
        EventHandler handler = TouchHandler;
        if (handler != null)
        {
            handler(null, new TouchArgs { TouchType = touch });
        }
    }
}
