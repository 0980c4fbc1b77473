/*
 * Shows the end-of-match popup for a multiplayer game. Assigning Result fills in the opponent name
 * and both scores, then sets the title by comparing the scores. Show hides the Back child before
 * the inherited show animation, and Hide turns Back on again before the inherited hide starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerFullScreenPopup : FullScreenPupup {
    private const string WIN_HEADER = "You win!";
    private const string LOSE_HEADER = "You lose ... ";
    private const string SCORE_DRAW = "Score draw ";

    private MultiplayerResult result;

    /// <summary>
    /// These text lookups run FindChild on every access; nothing is cached.
    /// </summary>
    private Text OpponentName {
        get {
            return FullScreenPopup.transform.FindChild ("Canvas/OpponentName").GetComponent<Text>();
        }
    }

    private Text MyScore {
        get {
            return FullScreenPopup.transform.FindChild ("Canvas/Score").GetComponent<Text>();
        }
    }

    private Text OpponentScore {
        get {
            return FullScreenPopup.transform.FindChild ("Canvas/OpponentScore").GetComponent<Text>();
        }
    }

    public MultiplayerResult Result {
        get {
            return result;
        } set {
            result = value;
            OpponentName.text = result.OpponentName;
            OpponentScore.text = result.OpponentScore.ToString ();
            MyScore.text = result.MyScore.ToString ();

            // The title is chosen from the scores: for example, opponent 3 and own 5 gives "You
            // win!", 5 and 3 gives "You lose ... ", and equal scores give "Score draw ".
            if(result.OpponentScore > result.MyScore) {
                Title = LOSE_HEADER;
            }else if(result.OpponentScore < result.MyScore) {
                Title = WIN_HEADER;
            }else {
                Title = SCORE_DRAW;
            }
        }
    }
    public override void Hide() {
        FullScreenPopup.transform.Find ("Back").gameObject.SetActive (true);
        base.Hide ();
    }

    public override void Show() {
        FullScreenPopup.transform.Find ("Back").gameObject.SetActive (false);
        base.Show ();
    }
}
