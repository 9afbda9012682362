// Stand-in for the waypoint library (namespace SWS): moves its transform along a path's waypoints.
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    /// <summary>
    /// Moves the transform from waypoint startPoint along the path at speed units a second,
    /// straight from one waypoint to the next, and invokes events[i] on reaching waypoint i.
    /// </summary>
    public class splineMove : MonoBehaviour, IFrameStep
    {
        public float speed = 5f;
        public int startPoint;
        public int currentPoint;
        public List<UnityEvent> events = new List<UnityEvent>();
        /// <summary>Null before StartMove; playing while moving and not paused.</summary>
        public Tweener tween;

        PathManager path;
        bool paused;
        bool finished;
        float pauseTimer;

        /// <summary>
        /// Sets the path and gives it a new list with one empty event per waypoint.
        /// </summary>
        public void SetPath(PathManager newPath)
        {
            path = newPath;
            events = new List<UnityEvent>();
            int count = newPath != null && newPath.waypoints != null ? newPath.waypoints.Length : 0;
            for (int i = 0; i < count; i++)
            {
                events.Add(new UnityEvent());
            }
        }

        /// <summary>
        /// Puts the transform at waypoint startPoint, invokes its event and starts moving.
        /// </summary>
        public void StartMove()
        {
            if (path == null || path.waypoints == null || path.waypoints.Length == 0)
            {
                return;
            }
            currentPoint = Mathf.Clamp(startPoint, 0, path.waypoints.Length - 1);
            transform.position = path.waypoints[currentPoint].position;
            tween = new Tweener();
            paused = false;
            pauseTimer = 0f;
            finished = false;
            tween.playing = true;
            ReachPoint(currentPoint);
        }

        /// <summary>Pauses the movement; after seconds it resumes by itself, 0 waits for Resume.</summary>
        public void Pause(float seconds = 0f)
        {
            paused = true;
            pauseTimer = seconds;
            if (tween != null)
            {
                tween.playing = false;
            }
        }

        public void Resume()
        {
            paused = false;
            pauseTimer = 0f;
            if (tween != null && !finished)
            {
                tween.playing = true;
            }
        }

        public void ChangeSpeed(float value)
        {
            speed = value;
        }

        void ReachPoint(int index)
        {
            currentPoint = index;
            if (index == path.waypoints.Length - 1)
            {
                finished = true;
                tween.playing = false;
            }
            if (index < events.Count && events[index] != null)
            {
                events[index].Invoke();
            }
        }

        void IFrameStep.FrameStep(float dt)
        {
            if (tween == null || finished || path == null)
            {
                return;
            }
            if (paused)
            {
                if (pauseTimer > 0f)
                {
                    pauseTimer -= dt;
                    if (pauseTimer <= 0f)
                    {
                        Resume();
                    }
                }
                return;
            }
            float step = speed * dt;
            while (step > 0f && !finished && !paused && currentPoint + 1 < path.waypoints.Length)
            {
                Vector3 target = path.waypoints[currentPoint + 1].position;
                float distance = Vector3.Distance(transform.position, target);
                if (distance <= step)
                {
                    transform.position = target;
                    step -= distance;
                    ReachPoint(currentPoint + 1);
                }
                else
                {
                    transform.position = transform.position + (target - transform.position) * (step / distance);
                    step = 0f;
                }
            }
        }
    }
}
