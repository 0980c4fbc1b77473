using UnityEngine;

// Set collider offset to (0,0) on Start

public class ColliderResetOffset : MonoBehaviour {

	void Start() {
		GetComponent<BoxCollider2D>().offset = new Vector2(0, 0);
	}

}
