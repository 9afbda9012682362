// Stand-in for the tweening library (namespace DG.Tweening): the tween handle that the waypoint mover exposes.
namespace DG.Tweening
{
    /// <summary>
    /// A running animation; the mover that owns it says whether it is playing.
    /// </summary>
    public class Tween
    {
        internal bool playing;

        /// <summary>True while the tween runs (started, not paused, not finished).</summary>
        public bool IsPlaying()
        {
            return playing;
        }
    }

    /// <summary>
    /// A tween that moves a value; here the waypoint mover's movement.
    /// </summary>
    public class Tweener : Tween
    {
    }
}
