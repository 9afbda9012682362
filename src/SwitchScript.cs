/*
 * Activates the linked barrier at start and deactivates it when this component is disabled.
 */
using UnityEngine;

public class SwitchScript : MonoBehaviour {
    public GameObject barrier;

    void Start()
    {
        barrier.SetActive(true);
    }

    void Update()
    {
	
	}

    void OnDisable()
    {
        // OnDisable also runs when the object is destroyed, and this check skips a barrier that
        // has already been destroyed itself.
        if (barrier != null)
        {
            barrier.SetActive(false);
        }
    }
    
}
