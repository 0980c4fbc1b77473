/*
 * One entry of the more-apps list and the data it shows. Assigning SimpleAppInfo finds the child
 * label and icon renderer on first use and copies the name and sprite into them. A release gesture
 * on the item opens the entry's URL. Start attaches the gesture and scene-close handlers, and both
 * are removed when the scene closes.
 */
using System;
using Torvotor.Api;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618

public class MoreAppsItem : MonoBehaviour
{
	private TouchScript.Gestures.ReleaseGesture releaseGesture {
		get {
			if (_releaseGesture == null) {
				_releaseGesture = GetComponentInChildren<TouchScript.Gestures.ReleaseGesture>();
			}
			return _releaseGesture;
		}
	}
	private TouchScript.Gestures.ReleaseGesture _releaseGesture;

	public SimpleAppInfo SimpleAppInfo
	{
		get { return simpleAppInfo; }
		set
		{
			simpleAppInfo = value;
			if (name == null) {
				// These child paths must match the prefab hierarchy; if FindChild returns null,
				// GetComponent throws.
				name = transform.FindChild("App/AppName/Text").GetComponent<Text>();
			}
			if (icon == null) {
				icon = transform.FindChild("App/Icon").GetComponent<SpriteRenderer>();
			}
			name.text = simpleAppInfo.Name;
			// Installer-backed entries carry no sprite here; their icon is set on the item after
			// the download.
			Icon = simpleAppInfo.Icon;
		}
	}

	private SimpleAppInfo simpleAppInfo;

	private AppInfo appInfo;

	private Text name;

	public Sprite Icon
	{
		get { return icon.sprite; }
		set { icon.sprite = value; }
	}

	private SpriteRenderer icon;

	void Start()
	{
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		releaseGesture.Released += releaseGesture_Released;
	}

	private void LoadingSceneController_OnCloseSceneEvent()
	{
		// Removing the handler from the static close event stops it from holding on to an item of
		// a closed scene.
		releaseGesture.Released -= releaseGesture_Released;
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	void releaseGesture_Released(object sender, EventArgs e)
	{
		Application.OpenURL(SimpleAppInfo.URL);
	}
}

[Serializable]
public class SimpleAppInfo
{
	/// <summary>
	/// The name and URL are filled in by the AppInfo setter.
	/// </summary>
	public SimpleAppInfo(AppInfo appInfo)
	{
		AppInfo = appInfo;
	}

	public SimpleAppInfo(string name, string URL, Sprite icon)
	{
		Icon = icon;
		Name = name;
		this.URL = URL;
	}

	public SimpleAppInfo()
	{
	}

	public Sprite Icon;

	public string Name;

	public string URL;

	public AppInfo AppInfo
	{
		get { return appInfo; }
		// Private, so only the AppInfo constructor sets it; it also copies the app name and the
		// store address.
		private set {
			appInfo = value;
			Name = appInfo.AppName;
			URL = appInfo.Store.StoreUrl;
		}
	}

	private AppInfo appInfo;
}
