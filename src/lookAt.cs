using UnityEngine;

/// <summary>
/// Keeps the icon turned toward target every frame; nothing happens while target is null.
/// </summary>
public class lookAt : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
