/*
 * After delay seconds, loads TutorLvl asynchronously if GlobalPointManager's tutorial flag is not
 * set, otherwise loads Menu.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour
{
    public float delay = 1;
    
    void Start()
    {
        Invoke("MyLoadLevel", delay);
    }

    void MyLoadLevel()
    {
		if (!GlobalPointManager.tutorEnded)
		{
			Application.LoadLevelAsync("TutorLvl");
        }
        else
        {
			Application.LoadLevelAsync("Menu");
        }
    }

    
   
}
