/*
 * Shows one result row: assigning Result writes the song name and a points text such as "80 / 100"
 * to child Text objects found by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyResultRowController : MonoBehaviour {

	#region Private fields
	private Result result;
	#endregion

	#region Properties

	/// <summary>
	/// Write-only; each set looks the child Text up again.
	/// </summary>
	private string SongName {
		set {
			transform.Find ("SongName").GetComponent<Text> ().text = value;
		}
	}

	private string Points {
		set {
			transform.Find ("Points").GetComponent<Text> ().text = value;
		}
	}
	
	public Result Result{
		get{
			return result;
		}

		set{
			result = value;
			assingResult();
		}
	}
	#endregion
	
	#region Event Handlers
	#endregion
	
	#region Commands
	#endregion
	
	#region Private methods
	private void assingResult(){
		SongName = Result.SongName;
		Points = Result.Points + " / " + Result.MaxPoints;
	}
	#endregion
}
