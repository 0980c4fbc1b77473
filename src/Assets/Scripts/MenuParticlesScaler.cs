/*
 * Sizes two child particle systems from the parent's current x scale, so the particles grow and
 * shrink with the menu button they sit under. Start applies the size once, and setting IsActive to
 * true reapplies it at the end of every frame until it is set to false.
 */
using UnityEngine;
using System.Collections;

public class MenuParticlesScaler : MonoBehaviour
{
	private ParticleSystem rippleParticleSystem;
	private ParticleSystem RippleParticleSystem
	{
		get
		{
			if(object.ReferenceEquals(rippleParticleSystem, null))
			{
				rippleParticleSystem = transform.Find("Particle/Ripple").GetComponent<ParticleSystem>();
			}
			return rippleParticleSystem;
		}
	}
	
	private ParticleSystem aroundParticleSystem;
	private ParticleSystem AroundParticleSystem
	{
		get
		{
			if(object.ReferenceEquals(aroundParticleSystem, null))
			{
				aroundParticleSystem = transform.Find("Particle/AroundParticles/ParticleLeft").GetComponent<ParticleSystem>();
			}
			return aroundParticleSystem;
		}
	}
	
	/// <summary>
	/// Read once from the parent MenuButton and cached, so later changes to its minScale are not
	/// picked up here.
	/// </summary>
	private Vector3? menuButtonMinScale;
	
	private Vector3 MenuButtonMinScale
	{
		get
		{
			if(!menuButtonMinScale.HasValue)
			{
				menuButtonMinScale = transform.parent.GetComponent<MenuButton>().minScale;
			}
			return menuButtonMinScale.Value;
		}
	}
	
	private Vector3 rippleMaxScale = new Vector3(3.3f, 3.3f, 3.3f);
	
	private Vector3 aroundMaxScale = new Vector3(0.1f, 0.1f, 0.1f);
	
	private float menuButtonPercentScale
	{
		get
		{
			// For example, minScale.x 0.4 and localScale.x 0.3 give 0.3 / 0.6 = 0.5, which sets
			// the ripple start size to 1.65 and the around start size to 0.05.
			return transform.parent.localScale.x / (1f - MenuButtonMinScale.x);
		}
	}
	
	private float rippleScale
	{
		set
		{
			float newScale = rippleMaxScale.x * value;
			RippleParticleSystem.startSize = (newScale);
		}
	}
	
	private float aroundScale
	{
		set
		{
			float newScale = aroundMaxScale.x * value;
			AroundParticleSystem.startSize = (newScale);
		}
	}
	
	public bool IsActive
	{
		set
		{
			if(value)
			{
				// The coroutine is started and stopped by name so that StopCoroutine can find it,
				// and the string must match the scale method.
				StartCoroutine("scale");
			}
			else
			{
				StopCoroutine("scale");
			}
		}
	}
	
	#region - Unity methods -
	
	private void Start()
	{
		setupParticle();
	}
	
	private void Update()
	{
	}
	#endregion
	
	private void setupParticle()
	{
		rippleScale = menuButtonPercentScale;
		aroundScale = menuButtonPercentScale;
	}
	
	private IEnumerator scale()
	{
		while (true)
		{
			rippleScale = menuButtonPercentScale;
			aroundScale = menuButtonPercentScale;

			yield return new WaitForEndOfFrame();
		}
	}
}
