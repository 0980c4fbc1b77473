/*
 * Shows one rank in a rank list: assigning Rank writes the current and max point texts, the icon
 * and the progress fill from a nested RankHelper value object. A rank with zero points is drawn
 * gray with an empty bar, a full bar turns on the medal, and ranks other than the current one are
 * shrunk to 90 percent.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyRankRowController : MonoBehaviour {

	#region Private fields
	private RankHelper rank;
	#endregion
	
	#region Properties
	
	private Text maxPoints{
		get{
			return transform.FindChild("ProgressBar/MaxPoints").GetComponent<Text>();
		}
	}

	private Text currentPoints{
		get{
			return transform.FindChild("ProgressBar/CurrentPoints").GetComponent<Text>();
		}
	}

	private Image rankIcon{
		get{
			return transform.FindChild("RankIcon").GetComponent<Image>();
		}
	}

	private Image progressBar{
		get{
			return transform.FindChild("ProgressBar/Foreground").GetComponent<Image>();
		}
	}

	private Image progressBarBackground{
		get{
			return transform.FindChild("ProgressBar/Background").GetComponent<Image>();
		}
	}

	private GameObject medal{
		get{
			return transform.FindChild ("Medal").gameObject;
		}
	}
	
	public RankHelper Rank{
		get{
			return rank;
		}
		
		set{
			rank = value;
			maxPoints.text = "/ " +rank.MaxPoints.ToString();
			currentPoints.text = rank.CurrentPoints.ToString();
			rankIcon.sprite = rank.Icon;
			float progressBarFill;
			// At zero points the bar and texts are grayed and the medal is left in whatever state
			// it already had.
			if(rank.CurrentPoints==0){
				progressBarFill = 0f;
				grayscale();
			}else{
				// Both values are cast to float to avoid integer division, e.g. 30 of 120 points
				// gives 0.25; the medal shows only at exactly 1.
				progressBarFill = (float)rank.CurrentPoints/(float)rank.MaxPoints;
				if(progressBarFill==1){
					medal.SetActive(true);
				}else{
					medal.SetActive(false);
				}
			}
			progressBar.fillAmount = progressBarFill;
			if(!rank.IsCurrent){
				scaleDown();
			}else{
				transform.localScale = Vector3.one;
			}
		}
	}

	#endregion
	
	#region Commands
	
	private void scaleDown(){
		transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
	}

	private void grayscale(){
		maxPoints.color = Color.gray;
		currentPoints.color = Color.gray;
		rankIcon.color = Color.gray;
		progressBar.color  = Color.gray;
		progressBarBackground.color = Color.gray;
	}
	#endregion

	/// <summary>
	/// Read-only holder for a rank's icon, its points and whether it is the player's current rank.
	/// </summary>
	public class RankHelper{
		#region Private fields
		private bool isCurrent;
		#endregion
		#region Properties
		private Sprite icon;
		private int currentPoints;
		private int maxPoints;

		public RankHelper(Sprite icon,int currentPoints,int maxPoints, bool isCurrent){
			this.icon = icon;
			this.currentPoints = currentPoints;
			this.maxPoints = maxPoints;
			this.isCurrent = isCurrent;
		}
		
		public Sprite Icon{
			get{ return icon;}
		}
		
		public int CurrentPoints{
			get{ return currentPoints;}
		}
		
		public int MaxPoints{
			get{ return maxPoints;}
		}

		/// <summary>
		/// True when currentPoints is at or above maxPoints.
		/// </summary>
		public bool isCompleted{
			get{ return currentPoints< maxPoints?false:true;}
		}
		#endregion
		
		public bool IsCurrent {
			get { return isCurrent; }
		}
	}
}
