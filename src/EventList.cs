using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class EventList : MonoBehaviour {
    public List<EnentUnit> eventUnits;
	// Use this for initialization
	void Start ()
	{
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

   
}

[System.Serializable]
public class EnentUnit
{
    public int index;
    public UnityEvent myEvent;
}
