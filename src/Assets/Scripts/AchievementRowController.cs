/*
 * Fills one achievement list row from a GPAchievement: assigning Achievement sets the title text
 * and the progress fill and stores the image URL, while the icon itself is requested only on the
 * next OnEnable. The Image setter drives both the RawImage and a preloader, showing the preloader
 * while no texture is set. Awake wires the help button to show an InfoPopup with the achievement
 * description, and both subscriptions are removed when LoadingSceneController raises its
 * scene-close event.
 */
using UnityEngine;
using System.Collections;
using System;
using Torvotor.Games;
using Torvotor.GUI;
using UnityEngine.UI;

public class AchievementRowController : MonoBehaviour {

	#region Private fields
	/// <summary>
	/// Must be assigned in the Inspector; the help button handler calls Setup and Show on it.
	/// </summary>
	public InfoPopup InfoPopup;
	private GPAchievement achievement;
	private string title;
	private Texture2D image;
	private float percentCompleted;
	private GUIButton _helpButton;
	private string iconPath;
	/// <summary>
	/// Set by assignAchievement and cleared once OnEnable requests the icon, so each assignment
	/// triggers one icon request.
	/// </summary>
	private bool canLoadIcon;
	#endregion
	
	#region Properties
	public GPAchievement Achievement{
		get{
			return achievement;
		}

		set{
			achievement=value;
			assignAchievement();
		}
	}

	private string Title{
		get{
			return title;
		}

		set{
			title=value;
			name.text= title;
		}
	}

	private Texture2D Image{
		get{
			return image;
		}
		
		set{
			image = value;
			icon.texture = image;
			// A null texture turns the preloader on and makes the icon fully transparent; any
			// texture turns the preloader off.
			preloader.IsActive = ReferenceEquals(image,null);
			float alpha = 255;
			if(preloader.IsActive){
				alpha=0;
			}
			icon.color = new Color(1,1,1,alpha);
		}
	}

	private float PercentCompleted{
		get{
			return percentCompleted;
		}
		
		set{
			percentCompleted = value;
			progress.fillAmount = percentCompleted;
		}
	}

	/// <summary>
	/// These child lookups search the hierarchy on every access; only helpButton caches its result.
	/// </summary>
	private Text name {
		get {
			return transform.Find ("Name").GetComponent<Text> ();
		}
	}

	private RawImage icon {
		get {
			return transform.Find ("Image").GetComponent<RawImage> ();
		}
	}

	private Image progress{
		get{
			return transform.Find ("ProgressBar/Foreground").GetComponent<Image> ();;
		}
	}

	private CanvasPreloader preloader{
		get{
			return transform.Find("CanvasPreloader").GetComponent<CanvasPreloader>();
		}
	}

	private GUIButton helpButton {
		get {
			if (_helpButton == null) {
				_helpButton = transform.FindChild ("Help").GetComponent<GUIButton> ();
			}
			return _helpButton;
		}
	}
	#endregion
	
	#region Event Handlers
	#endregion
	
	#region Commands
	#endregion

	void Awake(){
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		helpButton.RealaseEvent += AchievementRowController_RealaseEvent;
	}

	/// <summary>
	/// Removes both handlers so the static scene-close event holds no reference to this row
	/// afterwards.
	/// </summary>
	void LoadingSceneController_OnCloseSceneEvent ()
	{
		helpButton.RealaseEvent -= AchievementRowController_RealaseEvent;
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	/// <summary>
	/// If Achievement is assigned while the row is already active, the icon waits until the row is
	/// disabled and enabled again.
	/// </summary>
	void OnEnable(){
		if (canLoadIcon) {
			setIcon();
			canLoadIcon = false;
		}
	}

	#region Private methods
	private void assignAchievement(){
		Title = achievement.Name;
		// PercentComplete runs from 0 to 100 and fillAmount from 0 to 1, e.g. 75 becomes 0.75.
		PercentCompleted = achievement.PercentComplete/100f;
		canLoadIcon = true;
		// If reading ImageURL throws, the error is logged and the icon object is hidden, and
		// iconPath keeps its previous value.
		try{
			iconPath = achievement.ImageURL;
		}catch(Exception){
			Debug.LogError("Cannot find achievment image");
			icon.gameObject.SetActive(false);
		}

		transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, 10);
	}

	/// <summary>
	/// Public entry that copies the achievement's own Image into the row, which also updates the
	/// preloader state.
	/// </summary>
	public void imageReady(GPAchievement achievment){
		Image = achievment.Image;
	}

	private void setIcon(){
		Image = Torvotor.Games.GamePlatform.Instance.getTextureFromUrl (iconPath, null);
	}

	IEnumerator loadImage(string URL,Texture2D texture, Action<Texture2D> callback)
	{
		WWW www = null;
		Texture2D tex = Texture2D.blackTexture;
		if (URL != null) {
			www = new WWW (URL);
			yield return www;
			www.LoadImageIntoTexture (texture);
		}
		callback(texture);
	}
	
	private Texture2D getTextureFromUrl(string URL){
		Debug.Log (URL);
		Texture2D _texture = new Texture2D (96, 96, TextureFormat.ARGB32, false);
		StartCoroutine (loadImage (URL,_texture, (Texture2D texture) => 
		                           {
			if(texture==null){
				Debug.LogWarning("Texture is null");
				_texture = Texture2D.blackTexture;
			}else{
				_texture = texture;
			}
		}));
		return _texture;
	}

	private void AchievementRowController_RealaseEvent (object sender, System.EventArgs e)
	{
		InfoPopup.Setup(Achievement.Description, null);
		InfoPopup.Show ();

	}
	#endregion

}
