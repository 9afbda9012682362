using UnityEngine;


/// <summary>
/// Keeps this object facing Target every frame; nothing happens while Target is null.
/// </summary>
public class MarkScript : MonoBehaviour 
{
    public Transform Target;
    private Transform _myTrns;
    // Use this for initialization
    void Start () 
    {
        _myTrns = transform;
    }
    
    // Update is called once per frame
    void Update () 
    {
	   if (Target != null)
	   {
           _myTrns.LookAt(Target.position);
	   }     
	}
}
