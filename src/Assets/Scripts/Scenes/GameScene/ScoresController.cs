/*
 * Keeps the game scene's score panels: the player's score, the opponent's score and name, and a
 * hit-percentage label. Scores live as label text and are read back by parsing it, giving 0 for
 * text that is not an integer. In a multiplayer game each change to the player's score is mirrored
 * into a MultiplayerResult and sent to the opponent as a "score" message. Any rise in the score
 * plays a short font pulse. Labels are found under fixed child paths on first use.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoresController : MonoBehaviour {
	
	int mScore;
    private int maxCorrectTap;
    private int currentCorrectTap;

	#region ELEMENTS
	Text myScore; 

	Text opponentScore;
	Text opponentName;

	Text correctness;

	#endregion

	MultiplayerResult multiplayerResults;

    float _correctness;

    bool isMultiplayer {
        get {
            return GameManager.Instance.IsMultiplayer;
        }
    }

    GameObject myScorePanel {
        get {
            return gameObject.transform.FindChild("MyScore").gameObject;
        }
    }
    GameObject opponentScorePanel {
        get {
            return gameObject.transform.FindChild("OpponentScore").gameObject;
        }
    }
    
    /// <summary>
    /// When Start has not created a result, an error is logged and a new empty one is returned
    /// without being stored.
    /// </summary>
    public MultiplayerResult MultiplayerResults {
		get {
            if (ReferenceEquals(multiplayerResults, null)) {
                Debug.LogError("MultiplayerResults is null");
                return new MultiplayerResult();
            }
			return multiplayerResults;
		}
	}
	
	public int MyScore {
		get {
            findMyText();
            int myScore;
            if (int.TryParse(this.myScore.text, out myScore)) {
                return myScore;
            } else {
                return 0;
            }
		}
		set {
            findMyText();
			updateMyScoreMP (value);

            if (GameManager.Instance.IsMultiplayer) {
                SimpleMessage.sendMessage(new SimpleMessage("score", value.ToString()));
            }
            // Negative scores show as 0, while mScore and the mirrored result keep the real value.
            if (value <= 0) {
				myScore.text = "0";
			} else {
				myScore.text = value.ToString ();
			}

			// mScore holds the last value set, so the pulse runs only on an increase.
			if (mScore < value) {
				specialEffect();
			}
			mScore = value;
		}
	} 
	
	public int OpponentScore {
		get {
            findOpponentText();
            int OpponentScore;
            if (int.TryParse(this.opponentScore.text, out OpponentScore)) {
                return OpponentScore;
            } else {
                return 0;
            }
		}
		set {
            findOpponentText();
			updateOpponentScoreMP (value);
			opponentScore.text = value.ToString ();
		}
	}
	public string OpponentName {
		get {
            findOpponentName();
            return opponentName.text;
		}
		set {
            findOpponentName();
			opponentName.text = value;
		}
	}
	
	/// <summary>
	/// Each assignment counts one attempt and any nonzero value one hit; after values 1, 0, 1 the
	/// label shows round(2 / 3 * 100) = 67 %.
	/// </summary>
	public float Correctness {
		get {
            return _correctness;
		}
		set {
			maxCorrectTap++;
            if (value != 0)
            {
                currentCorrectTap++;
            }
            findCorrectness ();
			_correctness = Mathf.Round((float)currentCorrectTap /(float)maxCorrectTap * 100);
			correctness.text = _correctness.ToString () + " %";
		}
	}

	void Start() {
		if (isMultiplayer) {
			multiplayerResults = new MultiplayerResult ();
		}
	}

	void Update() {
	}

	#region GUI
	public void Show() {
		myScorePanel.SetActive(true);
		// Uses GameManager.Game, not IsMultiplayer, to decide whether the opponent panel appears.
		if (GameManager.Instance.Game == GameManager.TypeOfGame.MULTIPLAYER) {	
			opponentScorePanel.SetActive(true);	
		}
	}
	
	public void Hide() {
		myScorePanel.SetActive(false);
		opponentScorePanel.SetActive(false);
	}

	/// <summary>
	/// Setting MyScore to 0 also sends a score message in a multiplayer game.
	/// </summary>
	public void reset(){
		MyScore = 0;
		OpponentScore = 0;
        findCorrectness();
        correctness.text = 0 + " %";
        maxCorrectTap = 0;
		currentCorrectTap = 0;
	}

	#endregion

	#region private
    void findOpponentText() {
        if (ReferenceEquals(opponentScore, null)){
            opponentScore = transform.FindChild("OpponentScore/Canvas/Points").GetComponent<Text>();
        }
    }
    void findMyText() {
        if (ReferenceEquals(myScore, null)) {
            myScore = transform.FindChild("MyScore/Canvas/Points").GetComponent<Text>();
        }
    }
    void findOpponentName() {
        if (ReferenceEquals(opponentName, null)) {
            opponentName = transform.FindChild("OpponentScore/Canvas/Name").GetComponent<Text>();
        }
    }
    void findCorrectness() {
        if (ReferenceEquals(correctness, null)) {
            correctness = transform.FindChild("MyScore/Canvas/Correctness").GetComponent<Text>();
        }   
    }
    void updateOpponentScoreMP(int score){
		if (isMultiplayer) {
			multiplayerResults.OpponentScore = score;
		}
	}
	void updateMyScoreMP(int score) {
		if (isMultiplayer) {
			multiplayerResults.MyScore = score;
		}
	}
	#endregion

	void specialEffect() {
		// Stopping all coroutines cuts short a running pulse, so size and color are reset here
		// before the next one starts.
		StopAllCoroutines ();
		myScore.color = Color.white;
		myScore.fontSize = 40;
		StartCoroutine ("special", 0.15f);
	}
	
	/// <summary>
	/// Grows the font from 40 to 60 over time seconds, then shrinks it back over the same span,
	/// 0.15 s per half when called from specialEffect. The last lerp step falls before time is
	/// reached, so the sizes are set to exactly 60 and 40 after each loop.
	/// </summary>
	IEnumerator special(float time) {
		float elapsedTime = 0;

		myScore.color = Color.yellow;

		while (elapsedTime < time) {
			myScore.fontSize = (int)(Mathf.Lerp(40.0f , 60.0f, (elapsedTime / time)));
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		if (elapsedTime >= time) {
			myScore.fontSize = 60;
		}
		elapsedTime = 0;
		
		
		while (elapsedTime < time) {
			myScore.fontSize = (int)(Mathf.Lerp(60.0f , 40.0f, (elapsedTime / time)));
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame ();
		}
		if (elapsedTime >= time) {
			myScore.fontSize = 40;
		}
		myScore.color = Color.white;
	}
}
