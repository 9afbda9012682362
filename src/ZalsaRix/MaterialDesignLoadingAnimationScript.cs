/*
 * Spins and pulses a radial loading Image: the rotation speed varies between s1 and s1 + s2
 * degrees per second, and the fill varies between s5 and s5 + s6.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalsaRix
{
    public class MaterialDesignLoadingAnimationScript : MonoBehaviour
    {
        Image loading;
        RectTransform rt;
        public float s1 = 200;
        public float s2 = 200;
        public float s3 = 1;
        public float s4 = Mathf.PI / 2;
        public float s5 = 0.2f;
        public float s6 = 0.6f;

        // Use this for initialization
        void Start()
        {
            loading = gameObject.GetComponent<Image>();
            rt = gameObject.GetComponent<RectTransform>();
        }

        // Update is called once per frame
        void Update()
        {
            // With the defaults, time 0 gives speed 200 and fill 0.2, and time pi/2 gives speed
            // 400 and fill 0.8; the pi/2 phase makes the spin fastest when the arc is longest.
            float angleSpeed = s1 + s2 * (1 - Mathf.Abs(Mathf.Sin(Time.time * s3 + s4)));
            rt.Rotate(0, 0, angleSpeed * Time.deltaTime);
            float fillAmount = s5 + s6 * Mathf.Abs(Mathf.Sin(Time.time * s3));
            loading.fillAmount = fillAmount;
        }
    }
}
