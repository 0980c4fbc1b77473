/*
 * Holds a settable IsActive auto-property; Start and Update are empty.
 */
using UnityEngine;
using Torvotor.GUI;

public class MainButtonsBehaviour : MonoBehaviour
{
    private bool isActive;
    
    public bool IsActive {
        get;
        set;
    }
	
	void Start () {
		
	}
	
	
	void Update () {
		
	}
}
