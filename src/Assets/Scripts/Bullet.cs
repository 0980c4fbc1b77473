using System;
using Torvotor.Midi;
using UnityEngine;

/// <summary>
/// A falling note: moves down to its key's top (DestinationPosY) in FALL_TIME seconds, then tells the key.
/// </summary>
public class Bullet : MonoBehaviour
{
	public enum MoveDirection { Left, Right, None }

	/// <summary>The seconds a note takes from the top of the screen to its key.</summary>
	public const float FALL_TIME = 2f;

	#region Fields
	private SpriteRenderer sRendered;
	private MidiPlayer player;
	private float speed = -1f;
	#endregion

	#region Properties
	public float Lenght { get; set; }

	public int MidiValue { get; set; }

	public AudioSource Source { get; set; }

	public float DestinationPosY { get; set; }

	public Action<Bullet> OnDestinationPosition { get; set; }

	public Transform Transform
	{
		get { return transform; }
	}

	public SpriteRenderer SRendered
	{
		get
		{
			if (object.ReferenceEquals(sRendered, null))
			{
				sRendered = GetComponent<SpriteRenderer>();
			}
			return sRendered;
		}
	}

	private MidiPlayer Player
	{
		get
		{
			if (object.ReferenceEquals(player, null))
			{
				player = FindObjectOfType<MidiPlayer>();
			}
			return player;
		}
	}
	#endregion

	void OnEnable()
	{
		speed = -1f;
	}

	void Update()
	{
		if (Player != null && Player.IsPaused)
		{
			return;
		}
		Vector3 position = transform.position;
		if (speed < 0)
		{
			speed = (position.y - DestinationPosY) / FALL_TIME;
		}
		if (OnDestinationPosition == null)
		{
			return;
		}
		position.y -= speed * Time.deltaTime;
		if (position.y <= DestinationPosY + 0.001f)
		{
			position.y = DestinationPosY;
			transform.position = position;
			OnDestinationPosition(this);
			return;
		}
		transform.position = position;
	}
}
