/*
 * Moves and/or rotates the object back and forth between two transforms, eased by a curve. Start
 * caches the starting pose and schedules Change every Interval seconds. Each call starts a
 * coroutine that blends from the stored start pose toward currentPoint over Time seconds. It then
 * stores that target as the new start pose and switches currentPoint to the other transform.
 */
using System.Collections;
using UnityEngine;

public class RotateDinamicObject : MonoBehaviour
{
    public Transform firstPoint;
    public Transform secondPoint;

    public AnimationCurve curve;
    Transform currentPoint;
    float RotationSpeed;
    Transform _myTransform;
    Quaternion _startRotation;
    Vector3 _startPosition;

    public float timer = 0;
    /// <summary>
    /// This field hides the UnityEngine.Time class inside this type, which is why frame time is
    /// read through the full name below.
    /// </summary>
    public float Time = 2f;
    public bool movement;
    public bool rotation;
    public float Interval = 2f;

    void Start()
    {
        // An unset or keyless curve is replaced by a 0-to-1 ease-in-out.
        if (curve == null || curve.keys.Length == 0)
        {
            curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        }
        _myTransform = transform;
        _startRotation = _myTransform.rotation;
        _startPosition = _myTransform.position;

        currentPoint = firstPoint;
        InvokeRepeating("Change", 0f, Interval);
    }

    void Change()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Move_C());
        }
        else
        {
            StopCoroutine("Change");
        }

    }

    IEnumerator Move_C()
    {
        // Each run keeps its own timer and eases from the stored start pose to currentPoint over
        // Time seconds. With Time 2, after 1 s the default curve gives 0.5, the midpoint.
        float elapsed = 0f;
        while (elapsed < Time)
        {
            yield return new WaitForEndOfFrame();

            elapsed += UnityEngine.Time.deltaTime;
            if (movement)
            {
                _myTransform.position = Vector3.Lerp(_startPosition, currentPoint.position, curve.Evaluate(elapsed / Time));
            }
            if (rotation)
            {
                _myTransform.rotation = Quaternion.Slerp(_startRotation, currentPoint.rotation, curve.Evaluate(elapsed / Time));
            }

        }
        // Only the enabled channels advance their start value, so the next run eases from where
        // this one ended.
        if (rotation)
        {
            _startRotation = currentPoint.rotation;
        }
        if (movement)
        {
            _startPosition = currentPoint.position;
        }
        ChangeDestinationPoint();
    }

    void ChangeDestinationPoint()
    {
        if (currentPoint == firstPoint)
            currentPoint = secondPoint;
        else
            currentPoint = firstPoint;
    }
}
