// Stand-in for the VR portal SDK: the portal's custom statistics events (kept here, never sent).
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    public enum SyranexEventType
    {
        mission_complete
    }

    /// <summary>
    /// Keeps the custom events sent to the portal; Instance is set by its Awake.
    /// </summary>
    public class SyranexAPIEvents : MonoBehaviour
    {
        /// <summary>One sent event: its number or type name, parameters and extra text.</summary>
        public class SentEvent
        {
            public string eventId;
            public string[] parameters;
            public string extra;
        }

        public static SyranexAPIEvents Instance { get; private set; }

        public readonly List<SentEvent> Events = new List<SentEvent>();

        void Awake()
        {
            Instance = this;
        }

        public void SendCustomEvent(int eventId, string[] parameters, string extra)
        {
            Events.Add(new SentEvent { eventId = eventId.ToString(), parameters = parameters, extra = extra });
        }

        public void SendCustomEvent(SyranexEventType eventType, string[] parameters, string extra)
        {
            Events.Add(new SentEvent { eventId = eventType.ToString(), parameters = parameters, extra = extra });
        }
    }
}
