/*
 * Unity component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;
using Torvotor.Games;

public class ScoresSceneController : MonoBehaviour
{
	private void Start()
	{
	}

	/// <summary>
	/// Unity still calls this once per frame while the component is enabled.
	/// </summary>
	private void Update()
	{
		
	}
}
