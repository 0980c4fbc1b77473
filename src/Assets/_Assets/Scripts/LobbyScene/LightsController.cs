using UnityEngine;

/// <summary>
/// Controls lights in the Lobby scene.
/// </summary>
public class LightsController : MonoBehaviour {

	public Sprite redOn;
	public Sprite redOff;
	public Sprite greenOn;
	public Sprite greenOff;

	/// <summary>
	/// Indication that the player is ready to play
	/// </summary>
	public bool Ready {
		get { return isActive; }
		set {
			isActive = value;
			if (value == true)
				Green();
			else
				Red();
		}
	}

	private bool isActive;

	private SpriteRenderer GreenLight {
		get { 
			if (ReferenceEquals(greenLight, null))
				greenLight = transform.FindChild("Green").GetComponent<SpriteRenderer>();
			return greenLight;
		}
	}

	private SpriteRenderer RedLight {
		get {
			if (ReferenceEquals(redLight, null))
				redLight = transform.FindChild("Red").GetComponent<SpriteRenderer>();
			return redLight;
		}
	}

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Switch on Green light
	/// </summary>
	void Green() {
		GreenLight.sprite = greenOn;
		RedLight.sprite = redOff;
	}

	/// <summary>
	/// Switch on Red light
	/// </summary>
	void Red() {
		GreenLight.sprite = greenOff;
		RedLight.sprite = redOn;
	}

	private SpriteRenderer greenLight;

	private SpriteRenderer redLight;

}
