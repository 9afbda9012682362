/*
 * Links a Dot's data to its slider, selection image and weight label.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotGO : MonoBehaviour {

    public Dot dot;

    public Slider slider;
    public Image select;

    public Text text;
}
