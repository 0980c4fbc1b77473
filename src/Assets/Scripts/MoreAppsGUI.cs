/*
 * Builds the scrolling list of other apps shown in this scene. Awake probes the network, and when
 * it answers the entries come from the installer, either right away if it is ready or later
 * through its ready callback. If the probe fails, nothing is built from the network. Either way, a
 * check 2.7 seconds later falls back to the scene's default entries if the list is still empty.
 * Items are added one per frame, and items backed by an installer AppInfo then download their
 * icons; the two public actions bracket the whole process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torvotor.Api;
using Torvotor.Api.Installer;
using Torvotor.GUI;
using Torvotor.Utils;
using UnityEngine;

public class MoreAppsGUI : MonoBehaviour
{
	/// <summary>
	/// Resources path of the item prefab; the Prefab property loads it once and then returns the
	/// cached copy.
	/// </summary>
	private const string PREFAB_PATH = "Prefabs/MoreAppsScene/App";

	/// <summary>
	/// Width and height in pixels that every downloaded icon is scaled to.
	/// </summary>
	private const int ICON_SIZE = 300;

	/// <summary>
	/// Fired when the generation of list is about to start
	/// </summary>
	public Action onGenerateListStart;

	/// <summary>
	/// Fired when the generation of list has just finished
	/// </summary>
	public Action onGenerateListEnd;

	private MoreAppsItem Prefab
	{
		get
		{
			if (prefab == null) {
				prefab = Resources.Load<MoreAppsItem>(PREFAB_PATH);
			}
			return prefab;
		}
	}

	private MoreAppsItem prefab;

	private TorvotorApi torvotorApi;

	private AppInstaller appInstaller;

	private ArcHorizontalSliderList list;

	/// <summary>
	/// Items created by the current build; replaced at each build and searched by RefreshList.
	/// </summary>
	private List<MoreAppsItem> itemsList;

	/// <summary>
	/// Entries of the current build, either wrapped installer apps or the scene's default entries.
	/// </summary>
	private List<SimpleAppInfo> apps;

	/// <summary>
	/// Called once immediatelly after start of application functionality
	/// </summary>
	void Awake()
	{
		torvotorApi = TorvotorApi.Instance;
		appInstaller = torvotorApi.Installer;
		list = FindObjectOfType<ArcHorizontalSliderList>();

		StopCoroutine("checkInternetConnection");
		StartCoroutine(checkInternetConnection());
	}

	/// <summary>
	/// Generate default list when the installer reports an error
	/// </summary>
	private void InstallerError(Errors obj)
	{
		// Each listed error falls back to the default entries; any other value does nothing here.
		switch (obj) {
			case Errors.TIME_OUT:
				generateDefaultList();
				break;
			case Errors.XML_PARSE:
				generateDefaultList();
				break;
			case Errors.UNKNOWN:
				generateDefaultList();
				break;
		}
	}

	private void InstallerReady()
	{
		initAppInfo();
	}

	private void generateDefaultList()
	{
		apps = new List<SimpleAppInfo>(FindObjectOfType<DefaultApps>().Apps);
		StartCoroutine(createListAsync());
	}

	private void CreateList()
	{
		// A non-empty list means a build already happened, such as the default fallback, so
		// installer data arriving later is not added on top of it.
		if (list.ListChildCounts != 0) {
			return;
		} else {
			StartCoroutine(createListAsync());
		}
	}

	private void initAppInfo() {
		apps = new List<SimpleAppInfo>();
		foreach (InstallerAppInfo app in appInstaller.Apps.Values) {
			apps.Add(new SimpleAppInfo(app));
		}
		CreateList();
	}

	/// <summary>
	/// Set offline action if not connected to the internet
	/// </summary>
	/// <param name="isConnected">If set to <c>true</c> is connected.</param>
	private void internetConnectionResult(bool isConnected)
	{
		if (isConnected) {
			if (appInstaller.IsReady) {
				initAppInfo();
			} else {
				// The installer is not ready yet, so its ready or error callback finishes the job
				// later.
				appInstaller.OnInstallerReady = InstallerReady;
				appInstaller.OnError = InstallerError;
			}
		}
		// Runs whether or not the probe succeeded, so an offline start still ends with the default
		// list.
		StartCoroutine(checkListItems());
	}

	private void AppInstaller_OnImageLoaded(object sender, EventArgs e)
	{
		if (sender != null) {
			RefreshList(sender as AppInfo);
		}
	}

	/// <summary>
	/// Setting image in the correct items of the list
	/// </summary>
	/// <param name="appInfo">AppInfo of the app that the image has been loaded.</param>
	private void RefreshList(AppInfo appInfo)
	{
		// Several items can share one AppInfo, because short lists are filled twice, so every
		// match is updated.
		var appItems = itemsList.FindAll(p => p.SimpleAppInfo.AppInfo == appInfo);

		foreach (MoreAppsItem item in appItems) {
			SetIconSprite(appInfo, item);
		}
	}

	private void SetIconSprite(AppInfo appInfo, MoreAppsItem item)
	{
		if (item != null) {
			item.Icon = appInfo.IconSprite;
		}
	}

	private void backButton_RealaseEvent(object sender, EventArgs e)
	{
		LoadingSceneController.BackToPreviousScene();
	}

	#region Coroutines
	private void prepareToGenerateDefaultList()
	{
		// Detaching the callbacks keeps a late installer error from building the default list a
		// second time, and a late ready from loading installer data.
		appInstaller.OnInstallerReady = null;
		appInstaller.OnError = null;
	}

	private void addItemToList(SimpleAppInfo item) {
		MoreAppsItem instance = Instantiate(Prefab);
		instance.SimpleAppInfo = item;
		list.AddElementToList(instance.transform);

		itemsList.Add(instance);

		// Only installer-backed entries have an icon address to download; default entries bring
		// their own sprite.
		if (instance.SimpleAppInfo.AppInfo != null) {
			StartCoroutine(SetImage(instance));
		}
	}

	private IEnumerator SetImage(MoreAppsItem item)
	{
		using (WWW www =new WWW("http://apps.example" + Uri.EscapeUriString(item.SimpleAppInfo.AppInfo.AppIconURL))) {
			yield return www;
			// After a failed download the item keeps its current sprite.
			if (string.IsNullOrEmpty(www.error)) {
				Texture2D texture = new Texture2D(ICON_SIZE, ICON_SIZE);
				www.LoadImageIntoTexture(texture);
				TextureScale.Bilinear(texture, ICON_SIZE, ICON_SIZE);
				yield return new WaitForEndOfFrame();
				item.SimpleAppInfo.AppInfo.setIconTexture(texture);
				SetIconSprite(item.SimpleAppInfo.AppInfo, item);
			}
		}
		yield return 0;
	}

	private IEnumerator createListAsync()
	{
		itemsList = new List<MoreAppsItem>();
		foreach (SimpleAppInfo item in apps) {
			addItemToList(item);
			yield return new WaitForEndOfFrame();
		}
		// When the list reports zero or two children, every entry is added again; two apps give
		// four items, while one app stays a single item.
		if (list.ListChildCounts < 3 && list.ListChildCounts != 1) {
			foreach (SimpleAppInfo item in apps) {
				addItemToList(item);
				yield return new WaitForEndOfFrame();
			}
		}
		list.RebuildList();
		if (onGenerateListEnd != null) {
			onGenerateListEnd();
		}
	}

	private IEnumerator checkListItems()
	{
		if (onGenerateListStart != null) {
			onGenerateListStart();
		}
		// Gives the network probe and the installer time to fill the list before falling back.
		yield return new WaitForSeconds(2.7f);
		if (list.ListChildCounts == 0) {
			prepareToGenerateDefaultList();
			generateDefaultList();
		}
	}

	private IEnumerator checkInternetConnection()
	{
		// Any response without an error counts as connected.
		using(WWW www = new WWW("http://google.com")) {
			yield return www;
			internetConnectionResult(string.IsNullOrEmpty(www.error));
		}
	}
	#endregion
}
