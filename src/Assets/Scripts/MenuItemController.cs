/*
 * Reports this menu item to MiniIconsBehaviour as the centered icon whenever its world x lies
 * within centerRange of zero. The check runs once through CheckPosition, or at the end of every
 * frame while Move is true.
 */
using UnityEngine;
using System.Collections;

public class MenuItemController : MonoBehaviour
{
	private const float centerRange = 1f;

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

	public bool Move
	{
		set
		{
			if(value)
			{
				StartCoroutine(scaleMini());
			}
			else
			{
				// Stops every coroutine on this component, including extra loops started by
				// setting Move to true more than once.
				StopAllCoroutines();
			}
		}
	}
	#region - Unity methods -
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	#endregion

	public void CheckPosition()
	{
		scaleMiniIcon();
	}
	private void scaleMiniIcon()
	{
		if(Mathf.Abs(transform.position.x) < centerRange)
		{
			IconsController.CenteredIcon = this;
		}
	}

	private IEnumerator scaleMini()
	{
		while (true)
		{
			scaleMiniIcon();

			yield return new WaitForEndOfFrame();
		}
	}
}
