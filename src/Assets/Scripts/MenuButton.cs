/*
 * Scales a menu button by its horizontal distance from world x = 0 and tells ButtonsBehaviour when
 * the button has moved far past one side of the screen. Awake creates one coroutine enumerator.
 * Start applies the scale and the edge check once. Setting Move to true resumes that enumerator,
 * so both steps run at the end of every frame until Move is set to false. While it moves, the
 * collider is off and the child particle scaler is active.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;
using Torvotor.Utils;

public class MenuButton : MonoBehaviour
{

	#region - Variables -

	private const float centerRange = 1f;
	
	private Vector3 tmpVector3;
	private float diffPosX;
	private float percent;
	private float newScale;
	
	/// <summary>
	/// Smallest scale the formula in setupScale gives at distance 7. Scales from there up to 1 span
	/// 1 - diffScale.
	/// </summary>
	private const float diffScale = 0.4f;

	/// <summary>
	/// Floor for SetScale: any computed scale below minScale.x is replaced by this whole vector.
	/// Being public, a value set in the inspector overrides this default.
	/// </summary>
	public Vector3 minScale = new Vector3(0.3f, 0.3f, 1f);
	
	#endregion
	
	#region - Private properties -
	
	private Transform _transform;

	private MenuParticlesScaler particlesScaler;
	private MenuParticlesScaler ParticlesScaler
	{
		get
		{
			// Compares against plain null rather than Unity's overloaded ==, so once the component
			// is found it is not looked up again.
			if(object.ReferenceEquals(particlesScaler, null))
			{
				particlesScaler = GetComponentInChildren<MenuParticlesScaler>();
			}
			return particlesScaler;
		}
	}

	private ButtonsBehaviour behaviour;
	private ButtonsBehaviour Behaviour
	{
		get
		{
			if(object.ReferenceEquals(behaviour, null))
			{
				behaviour = FindObjectOfType<ButtonsBehaviour>();
			}
			return behaviour;
		}
	}

	private MiniIconsBehaviour iconsController;
	private MiniIconsBehaviour IconsController
	{
		get
		{
			if(object.ReferenceEquals(iconsController, null))
			{
				iconsController = FindObjectOfType<MiniIconsBehaviour>();
			}
			return iconsController;
		}
	}
	#endregion

	#region - Public properties -

	private MenuButton previousButton;
	public MenuButton PreviousButton
	{
		get
		{
			return previousButton;
		}
		set
		{
			previousButton = value;
		}
	}

	private MenuButton nextButton;
	public MenuButton NextButton
	{
		get
		{
			return nextButton;
		}
		set
		{
			nextButton = value;
		}
	}
	
	private void SetScale(float scale) 
	{

		// Only x is compared with the floor. Above it, x and y both take the scale and z stays 1.
		// GUIButton.StartScale and the transform always get the same vector.
		if (scale < minScale.x)
		{
			guiButton.StartScale = minScale;
			_transform.localScale = minScale;
		}
		else 
		{
			tmpVector3 = Vector3.one;
			tmpVector3.x = tmpVector3.y = scale;
			guiButton.StartScale = tmpVector3;
			_transform.localScale = tmpVector3;
		}
	}
	
	private float lastPosition;

	/// <summary>
	/// Created once in Awake. Its loop never ends, so StopCoroutine only pauses it and the next
	/// StartCoroutine resumes the same enumerator.
	/// </summary>
	private IEnumerator moveCoroutine;

	public bool Move
	{
		set
		{
			if(value)
			{
				GetComponent<BoxCollider2D>().enabled = false;
				ParticlesScaler.IsActive = true;
				StartCoroutine(moveCoroutine);
			}
			else
			{
				GetComponent<BoxCollider2D>().enabled = true;
				ParticlesScaler.IsActive = false;
				StopCoroutine(moveCoroutine);
			}
		}
	}
	
	public float PosX
	{
		get
		{
			return _transform.position.x;
		}
	}
	#endregion
	
	private GUIButton guiButton;
	
	#region - Unity methods -
	
	void Awake()
	{
		moveCoroutine = setPositionAndScaleCoroutine();
		_transform = transform;
		guiButton = GetComponent<GUIButton>();
	}

	private void Start()
	{
		lastPosition = _transform.position.x;
		setupScale();

		move();
	}

	private void setupScale()
	{
		// Example: x = 3.5 gives diffPosX 3.5, percent 0.5 and newScale 0.6 * 0.5 + 0.4 = 0.7,
		// while x = 0 gives 1. Beyond ±7 the percent turns negative: x = 10 gives about 0.14,
		// which SetScale raises to minScale.
		diffPosX = 7f - Mathf.Abs(_transform.position.x);
		percent = diffPosX / 7f;
		
		newScale = (1f - diffScale) * percent + diffScale;
		
		SetScale(newScale);
	}

	private void move()
	{
		// The threshold is 3.5 half-widths on either side. The left edge counts only while the
		// list moves RIGHT, and the right edge only while it moves LEFT.
		if(_transform.position.x < - CameraDisplay2D.HalfWidth * 3.5 &&
		   Behaviour.CurrentDirection == ButtonsBehaviour.MoveDirection.RIGHT)
		{
			Behaviour.First = this;
		}
		else if(_transform.position.x > CameraDisplay2D.HalfWidth * 3.5 &&
		        Behaviour.CurrentDirection == ButtonsBehaviour.MoveDirection.LEFT)
		{
			Behaviour.Last = this;
		}
	}

	private void scaleMiniIcon()
	{
		if(Mathf.Abs(_transform.position.x) < centerRange)
		{
		}
	}
	#endregion

	private IEnumerator setPositionAndScaleCoroutine()
	{
		while (true)
		{
			setupScale();
			move();
			
			yield return new WaitForEndOfFrame();
		}
	}
}
