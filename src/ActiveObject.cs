/*
 * Base for gaze-activated UI elements; both hooks do nothing by default.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveObject : MonoBehaviour {

    public Slider slider;

    public virtual void Activate()
    {
    }

    public virtual void Deactivate()
    {
    }

}
