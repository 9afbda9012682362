// Stand-in for the waypoint library (namespace SWS): a path given as a row of waypoint transforms.
using UnityEngine;

namespace SWS
{
    /// <summary>
    /// Holds the waypoints of one path, in order.
    /// </summary>
    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints;
    }
}
