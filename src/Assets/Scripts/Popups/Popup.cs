/*
 * Sets the contract for every popup: Show and Hide, plus an IsActive flag that only subclasses
 * write.
 */
using UnityEngine;

public abstract class Popup : MonoBehaviour {

	[HideInInspector]
	protected bool isActive;
	public bool IsActive {
		get {
			return isActive;
		}
	}

	/// <summary>
	/// Reads and writes the GameObject's name.
	/// </summary>
	public virtual string Name {
		get {
			return name;
		} set {
			name = value;
		}
	}

	public abstract void Show ();

	public abstract void Hide ();
	
}
