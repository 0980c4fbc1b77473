/*
 * Switches a mini icon between an enlarged, non-interactive state and its normal clickable state
 * through IsActive.
 */
using UnityEngine;
using TouchScript.Gestures;

public class MiniIconController : MonoBehaviour
{
	private ReleaseGesture releaseGesture;
	public ReleaseGesture ReleaseGesture
	{
		get
		{
			if(releaseGesture == null)
			{
				releaseGesture = GetComponent<ReleaseGesture>();
			}
			return releaseGesture;
		}
	}

	private PressGesture pressGesture;
	public PressGesture PressGesture
	{
		get
		{
			if(pressGesture == null)
			{
				pressGesture = GetComponent<PressGesture>();
			}
			return pressGesture;
		}
	}

	private BoxCollider2D collider;
	public BoxCollider2D Collider
	{
		get
		{
			if(collider == null)
			{
				collider = GetComponent<BoxCollider2D>();
			}
			return collider;
		}
	}

	private bool isActive;	
	public bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			isActive = value; 
			if(isActive)
			{
				// Invoke calls by method name, so renaming scaleUp or scaleDown breaks this call.
				// The resize lands 0.05 s later, and with quick toggles the last request still
				// lands last.
				Invoke("scaleUp", 0.05f);
			}
			else
			{
				Invoke("scaleDown", 0.05f);
			}
			
			// While active, the gestures and the collider are off so the enlarged icon cannot be
			// pressed. Setting IsActive to false turns them back on.
			ReleaseGesture.enabled = !isActive;
			PressGesture.enabled = !isActive;
			Collider.enabled = !isActive;
		}
	}

	private Vector3 maxScale = new Vector3(1.5f, 1.5f, 1);
	private Vector3 minScale = new Vector3(1f, 1f, 1);

	private void Start()
	{
		GetComponent<Torvotor.GUI.GUIButton>().IsScalable = false;
	}
	
	private void Update()
	{
	}

	private void scaleUp()
	{
		transform.localScale = maxScale;
	}
	
	private void scaleDown()
	{
		transform.localScale = minScale;
	}
}
