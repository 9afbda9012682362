// Stand-in for the mobile plugins: their singleton component base.
using UnityEngine;

/// <summary>
/// Instance finds the live component of type T or creates one on a new kept GameObject.
/// </summary>
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
