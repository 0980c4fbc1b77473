/*
 * Controls one row in the song list. It shows a song's name in its text and in its GameObject
 * name. It can be greyed out, which also turns off its BoxCollider2D.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Midi;

public class SongRowController : MonoBehaviour {

	private Song song;

	/// <summary>
	/// These lookups are not cached, so each access searches the child by name again.
	/// </summary>
	private Text textName
	{
		get
		{
			return transform.FindChild ("Name").GetComponent<Text> ();
		}
	}

	private Image image
	{
		get
		{
			return transform.FindChild ("Image").GetComponent<Image> ();
		}
	}

	/// <summary>
	/// True gives a white image and text and turns the collider on; false gives gray and turns it
	/// off.
	/// </summary>
	public bool Enable
	{
		set
		{
			if(value)
			{
				GetComponent<BoxCollider2D> ().enabled = true;
				image.color = Color.white;
				textName.color = Color.white;
			}
			else
			{
				GetComponent<BoxCollider2D> ().enabled = false;
				image.color = Color.gray;
				textName.color = Color.gray;
			}
		}
	}

	public string Name
	{
		get
		{
			return textName.text;
		}
		set
		{
			textName.text = value;
			// The GameObject is renamed to match the shown text.
			name = value;
		}
	}

	public Song Song
	{
		get
		{
			return song;
		}
		set
		{
			song = value;
			// A null song throws here, because Helper is read right after the assignment.
			Name = song.Helper.SongName;
		}
	}

	public Torvotor.GUI.GUIButton button
	{
		get
		{
			return GetComponent<Torvotor.GUI.GUIButton> ();
		}
	}

	private void button_RealaseEvent (object sender, EventArgs e)
	{
	}
}
