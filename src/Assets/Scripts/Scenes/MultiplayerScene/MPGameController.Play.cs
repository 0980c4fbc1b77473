using MPSignals;

public partial class MPGameController
{
	/// <summary>
	/// The opponent's "play" signal: start the duel, pause it, or play on.
	/// </summary>
	void onPlay(string action)
	{
		switch (action)
		{
		// START from the opponent begins the countdown. PAUSE stops both the player and the song,
		// while PLAY resumes only through GameController.
		case ActionType.Play.START:
			StartGame();
			break;
		case ActionType.Play.PAUSE:
			Player.Pause();
			FindObjectOfType<GameController>().PauseSong();
			break;
		case ActionType.Play.PLAY:
			FindObjectOfType<GameController>().ResumeSong();
			break;
		default:
			UnityEngine.Debug.LogWarning("Incorrect action :" + action);
			break;
		}
	}

	/// <summary>
	/// Both players on one screen: the chosen song is loaded as for a duel.
	/// </summary>
	void initSplitScreenMode()
	{
		// When no song has been chosen, nothing is loaded.
		if (GameManager.Instance.ChoosenSong != null)
		{
			Player.LoadSong(GameManager.Instance.ChoosenSong);
		}
	}
}
