/*
 * Plain holder for both players' scores; OpponentName reads the first match participant's name and
 * returns "Opponent:" if that lookup throws.
 */
using UnityEngine;
using System;

public class MultiplayerResult {
	public MultiplayerResult() {
	}

	public int MyScore {
		get {
			return myScore;
		}
		set {
			myScore = value;
		}
	}
	public int OpponentScore {
		get {
			return opponentScore;
		}
		set {
			opponentScore = value;
		}
	}

	public string OpponentName {
		get {
			try {
				return Torvotor.Games.GamePlatform.Instance.Match.Participants[0].Name;
			} catch (Exception) {
			}
			return "Opponent:";
		}
	}
	
	
	int myScore;
	int opponentScore;
}
