// Stand-in for the VR portal SDK: the portal's licence view. The application is never available and the user
// never confirmed.
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    /// <summary>
    /// The portal connection of a scene; Instance is set by its Awake.
    /// </summary>
    public class SyranexAPI : MonoBehaviour
    {
        public static SyranexAPI Instance { get; private set; }

        /// <summary>False: the user is not confirmed by the portal.</summary>
        public bool IsUserConfirmed
        {
            get { return false; }
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>False: the application is not available (not bought) for this user.</summary>
        public bool CheckIsApplicationAvailable_MY()
        {
            return false;
        }

        public void SetTrialLevelEndReached()
        {
        }
    }
}
