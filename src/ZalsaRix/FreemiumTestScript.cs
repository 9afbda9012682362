/*
 * While the overlay is closed, draws two test buttons: Try start spends a try without running the
 * access check, and Try check runs the check without spending one. Both call TriLast on the
 * ZalsaRix2 found at Start.
 */
using UnityEngine;

namespace ZalsaRix
{
    public class FreemiumTestScript : MonoBehaviour
    {
        ZalsaRix2 ft;
        // Use this for initialization
        void Start()
        {
            ft = FindObjectOfType<ZalsaRix2>();
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnGUI()
        {
            if (!ft.mainUIgo.gameObject.activeSelf)
            {
                if (GUI.Button(new Rect(0, 0, 300, 100), "Try start"))
                {
                    ft.TriLast(false);
                }
                if (GUI.Button(new Rect(0, 100, 300, 100), "Try check"))
                {
                    ft.TriLast(true, false);
                }
            }
        }
    }
}
