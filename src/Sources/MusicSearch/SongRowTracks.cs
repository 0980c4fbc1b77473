using Torvotor.Midi;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A song row of the tracks lists: the song's name, author, time and level, on a background shown every other row.
/// </summary>
public class SongRowTracks : MonoBehaviour
{
	#region Fields
	private Song song;
	private Text nameText;
	private Text authorText;
	private Text timeText;
	private Text levelText;
	private Image background;
	#endregion

	#region Properties
	public virtual Song Song
	{
		get { return song; }
		set
		{
			song = value;
			nameText.text = song.Helper.SongName;
			authorText.text = song.Helper.Author;
			timeText.text = song.Helper.Time;
			name = song.Helper.SongName;
		}
	}
	#endregion

	#region Methods
	protected void Awake()
	{
		nameText = transform.Find("Name").GetComponent<Text>();
		authorText = transform.Find("Author").GetComponent<Text>();
		timeText = transform.Find("Time").GetComponent<Text>();
		levelText = transform.Find("Level").GetComponent<Text>();
		background = transform.Find("Background").GetComponent<Image>();
	}

	/// <summary>Shows the level: 1 easy, 2 normal, 3 hard.</summary>
	public void SetSongLevel(int level)
	{
		levelText.text = ((Midi.Helpers.Difficulty.SongsDifficultyLevel)(level - 1)).ToString();
	}

	public void SetBackground(bool show)
	{
		background.gameObject.SetActive(show);
	}

	/// <summary>Moves the row's texts for a row size: the name and author at the left, the time and level at the right.</summary>
	public void ChangeRelativePosition(float size)
	{
		timeText.transform.localPosition = new Vector3(size * 10f, 0, 0);
		levelText.transform.localPosition = new Vector3(size * 13f, 0, 0);
	}

	public string GetSongName()
	{
		return song.Helper.SongName;
	}

	public string GetSongAuthor()
	{
		return song.Helper.Author;
	}
	#endregion
}
