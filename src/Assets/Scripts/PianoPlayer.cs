/*
 * Component with one empty public method, PlayTest, and no state.
 */
using UnityEngine;
using Torvotor.Midi;

public class PianoPlayer : MonoBehaviour {
	
	public void PlayTest() {
	}

}
