/*
 * Runs a shop screen with two arc slider lists: one for in-app purchase items and one for song
 * packs, with buttons to switch between them. Awake finds the UI objects, shows a preloader and
 * wires the button handlers. The lists are built by onBiller when billing is ready, either
 * straight from Start or later through the static IAP callbacks. Tapping an item shows the loader,
 * blocks input and starts a purchase; onPurchase and onFail hide the loader again, and onPurchase
 * also grants the reward and saves. Tapping a pack opens a popup listing its paid songs, and
 * closing the scene removes every handler and callback registered here.
 */
using UnityEngine;
using TouchScript.Gestures;
using System.Collections;
using System;
using Torvotor.GUI;
using Torvotor.IAP;
using System.Collections.Generic;

public class ShopGUIController : MonoBehaviour 
{
    /// <summary>
    /// If a list holds fewer elements than this after filling, each existing element is duplicated
    /// once; for example 3 purchase items become 6 entries, so the arc slider has enough entries to
    /// show.
    /// </summary>
    private const int MIN_NUMBER_OF_ELEMENTS_ON_LIST = 4;

    [HideInInspector]
    public ArcHorizontalSliderList horizontalList;
    [HideInInspector]
    public ArcHorizontalSliderList songHorizontalList;
    [HideInInspector]
    public SongsManager songManager;
    [HideInInspector]
    public SongsPacksManager songsPacksManager;
    /// <summary>
    /// Static and shared by every handler: it is switched on while the loader or the song popup is
    /// up so it catches touches, and switched off again when a purchase succeeds or fails.
    /// </summary>
    [HideInInspector]
    public static Transform backgroundCollider;

    private GUIButton _backButton;
    private GUIButton _notesListButton;
    private GUIButton _songsListButton;
    private GUIButton _myScore;
    private GUIButton _backColliderButton;
   
    
    private SongListFullScreenPopup mySongsPopup;
    [HideInInspector]
    public Torvotor.IAP.IAP Iap;       
    
    private ShopModel model;    
    /// <summary>
    /// Static, but a new preloader is created and assigned in every Awake.
    /// </summary>
    private static PreloaderController loader;
    /// <summary>
    /// Scratch reference reused for whichever element was last created or updated; it holds no
    /// lasting state.
    /// </summary>
    private ShopListElement listElement;
    private TutorialController tutorialController;

    private int listIndex;
    private int tunes;

    /// <summary>
    /// Stays false until GenerateLists finishes, so onPurchase does not look for list elements that
    /// do not exist yet.
    /// </summary>
    private bool listsGenerated;

    /// <summary>
    /// Each button property finds its object by path on first use and caches it; later calls reuse
    /// the cached component.
    /// </summary>
    private GUIButton backButton 
    {
        get {
            if(_backButton == null) 
            {
                _backButton = GameObject.Find("UI").transform.FindChild("BackButton").GetComponent<GUIButton>();
            }
            return _backButton;
        }
    }

    private GUIButton notesListButton 
    {
        get {
            if(_notesListButton == null) 
            {
                _notesListButton = GameObject.Find("UI").transform.FindChild("NotesList").GetComponent<GUIButton>();
            }
            return _notesListButton;
        }
    }

    private GUIButton songsListButton 
    {
        get {
            if(_songsListButton == null) 
            {
                _songsListButton = GameObject.Find("UI").transform.FindChild("SongsList").GetComponent<GUIButton>();
            }
            return _songsListButton;
        }
    }
    
    private GUIButton myScore
    {
        get
        {
            if(_myScore == null) 
            {
                _myScore = GameObject.Find("MyScore").GetComponent<GUIButton>();
            }
            return _myScore;
        }
    }

    /// <summary>
    /// Found relative to this object's parent; it is the same BackCollider that Awake stores in
    /// backgroundCollider.
    /// </summary>
    private GUIButton backColliderButton
    {
        get
        {
            if(_backColliderButton == null) 
            {
                _backColliderButton = transform.parent.Find("BackCollider").GetComponent<GUIButton>();
            }
            return _backColliderButton;
        }
    }

    /// <summary>
    /// ReferenceEquals bypasses Unity's overloaded null check, so the lookup runs only while the
    /// field is truly unassigned, not after the cached object is destroyed.
    /// </summary>
    private SongListFullScreenPopup MySongsPopup
    {
        get{ 
            if(ReferenceEquals(mySongsPopup, null)) 
            {
                mySongsPopup = FindObjectOfType<SongListFullScreenPopup>();
            }
            return mySongsPopup;
        }
    }

    private ShopModel Model
    {
        get
        {
            if(ReferenceEquals(model, null))
            {
                model = FindObjectOfType<ShopModel>();
            }
            return model;
        }
    }

    void Awake()
    {
        // Both lists must be found here, before Start, because onBiller may run from Start and
        // fill them at once.
        horizontalList = GameObject.Find("UI").transform.FindChild("PortraitLandscapeView/Landscape/ListHorizontalObject").GetComponent<ArcHorizontalSliderList>();
        songHorizontalList = GameObject.Find("UI").transform.FindChild("PortraitLandscapeView/Landscape/SongListHorizontalObject").GetComponent<ArcHorizontalSliderList>();
        loader = PreloaderController.createPreloader();
        loader.Position = PreloaderController.Positions.Center;
        loader.IsActive = true;
        backgroundCollider = transform.parent.Find("BackCollider");
        songManager = GameManager.Instance.SongsManager;
        songsPacksManager = GameManager.Instance.SongsPacksManager;
        tutorialController = FindObjectOfType<TutorialController>();
        listsGenerated = false;
        
        // Subscribing to scene close lets the handler below undo every registration made here and
        // in Start.
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        backButton.RealaseEvent += BackButtonEvent;
        notesListButton.RealaseEvent += NotesListButtonEvent;
        songsListButton.RealaseEvent += SongsListButtonEvent;
        backColliderButton.RealaseEvent += BackColliderButtonEvent;
    }

    /// <summary>
    /// Clears the static IAP callbacks as well as the button events; otherwise a later purchase
    /// result would call into this controller after its scene has closed.
    /// </summary>
    private void LoadingSceneController_OnCloseSceneEvent()
    {
        if(GameManager.Instance.GameState.ShowAds) {
            Torvotor.Utils.AdMobManager.Instance.HideBanner();
        }
        backButton.RealaseEvent -= BackButtonEvent;
        notesListButton.RealaseEvent -= NotesListButtonEvent;
        songsListButton.RealaseEvent -= SongsListButtonEvent;
        backColliderButton.RealaseEvent -= BackColliderButtonEvent;
        
        Torvotor.IAP.IAP.OnBillerReady = null;
        Torvotor.IAP.IAP.OnPurchased = null;
        Torvotor.IAP.IAP.OnFailed = null;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    /// <summary>
    /// Unity calls this when a renderer on this object becomes visible to a camera; the banner is
    /// hidden again when the scene closes.
    /// </summary>
    private void OnBecameVisible()
    {
        if(GameManager.Instance.GameState.ShowAds) {
            Torvotor.Utils.AdMobManager.Instance.ShowBanner();
        }
    }

    void Start()
    {
        // If billing is already ready, the lists are built right away; the callback assignment
        // below covers the case where it becomes ready later.
        if(Torvotor.IAP.IAP.IsIAPReady)
        {
            onBiller(UnibillState.SUCCESS);
        }

        Torvotor.IAP.IAP.OnBillerReady = onBiller;
        Torvotor.IAP.IAP.OnPurchased = onPurchase;
        Torvotor.IAP.IAP.OnFailed = onFail;
        Iap = Torvotor.IAP.IAP.Instance;
        backColliderButton.IsScalable = false;
    }

    void Update()
    {
        // On Android the hardware back key arrives as Escape. An open song popup is closed first;
        // only when no popup is open does the key leave the scene.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(MySongsPopup.IsActive)
            {
                MySongsPopup.Hide();
            }
            else
            {
                LoadingSceneController.BackToPreviousScene();
            }
        }
    }

    private void BackButtonEvent(object sender, System.EventArgs e)
    {
        LoadingSceneController.BackToPreviousScene();    
    }

    /// <summary>
    /// Fills the purchase list from the billing catalog and the song list from the pack
    /// definitions, then pads either list that is too short by cloning its existing elements.
    /// </summary>
    private void GenerateLists()
    {
        foreach(PurchasableItem a in Torvotor.IAP.IAP.Instance.AllPurchasableItems)
        {
            PurchasableItem item = a;

            // Catalog products with no matching ShopModel entry (same ID) are skipped, so they
            // never reach the list.
            ShopItem shopItem = Model.Items.Find(p => p.ID == item.Id);

            if(shopItem != null)
            {
                    
                listElement = Instantiate(Resources.Load<ShopListElement>("Prefabs/ShopScene/ShopListElement"));
                listElement.Title = item.name;
                listElement.Image = shopItem.Icon;
                listElement.ButtonImage = shopItem.Icon;
                // The GameObject name is set to the product Id; the purchase handlers later use
                // that name both to buy the product and to find the element again.
                listElement.name = item.Id;
                listElement.objectButton.RealaseEvent += listElementButtonEvent;
                horizontalList.AddElementToList(listElement.transform);
                // A non-consumable that has already been bought is shown as inactive and gets no
                // price.
                if(item.PurchaseType == PurchaseType.NonConsumable && Unibiller.GetPurchaseCount(item) == 1) {
                    listElement.Active = false;
                } else {
                    listElement.Price = item.localizedPriceString;
                }
            }
        }

            
        if(horizontalList.ListChildCounts < MIN_NUMBER_OF_ELEMENTS_ON_LIST)
        {
            // The slider keeps its elements under its first child, so the clones are made from
            // that container's current contents.
            ShopListElement[] tuneList = horizontalList.transform.GetChild(0).GetComponentsInChildren<ShopListElement>();
               
            for(int i=0; i<tuneList.Length; i++) {
                listElement = Instantiate(tuneList[i]);
                listElement.Image = tuneList[i].Image;
                listElement.ButtonImage = tuneList[i].ButtonImage;
                listElement.Title = tuneList[i].Title;
                listElement.Price = tuneList[i].Price;
                listElement.TunesOn = false;
                
                listElement.name = tuneList[i].name;
                listElement.Id = tuneList[i].Id;
                
                listElement.objectButton.RealaseEvent += listElementButtonEvent;
                horizontalList.AddElementToList(listElement.transform);
                if(tuneList[i].Active) {
                    listElement.SetListElementDisable(false);
                }
            }
        }

        // One element per pack. Id is the array index, and the name is the pack value as a string,
        // which CreateSongList compares against each song's Pack.
        for(int i=0; i<songsPacksManager.songsPack.Length; i++) {
            listElement = Instantiate(Resources.Load<ShopListElement>("Prefabs/ShopScene/ShopListElement"));
            listElement.Title = songsPacksManager.songsPack[i].name;
            listElement.Image = songsPacksManager.songsPack[i].icon;
            listElement.ButtonImage = songsPacksManager.songsPack[i].icon;
            listElement.Price = songsPacksManager.songsPack[i].price.ToString();
            listElement.TunesOn = true;
            listElement.IsMega = songsPacksManager.songsPack[i].isMega;
            
            listElement.name = songsPacksManager.songsPack[i].pack.ToString();
            listElement.Id = i;
            
            listElement.objectButton.RealaseEvent += songListElementButtonEvent;
            songHorizontalList.AddElementToList(listElement.transform);
            // Packs flagged as not available stay in the list but are disabled.
            if(!songsPacksManager.songsPack[i].avaible) {
                listElement.SetListElementDisable(false);
            }
        }

        // This list is padded only when there is more than one pack, so a single pack is never
        // shown twice.
        if(songHorizontalList.ListChildCounts < MIN_NUMBER_OF_ELEMENTS_ON_LIST && 
           songsPacksManager.songsPack.Length > 1)
        {
            ShopListElement[] tuneList = songHorizontalList.transform.GetChild(0).GetComponentsInChildren<ShopListElement>();
               
            for(int i=0; i<tuneList.Length; i++) {
                listElement = Instantiate(tuneList[i]);
                listElement.Image = tuneList[i].Image;
                listElement.ButtonImage = tuneList[i].ButtonImage;
                listElement.Title = tuneList[i].Title;
                listElement.Price = tuneList[i].Price;
                listElement.TunesOn = true;

                listElement.name = tuneList[i].name;
                listElement.Id = tuneList[i].Id;
                listElement.IsMega = tuneList[i].IsMega;
                
                listElement.objectButton.RealaseEvent += songListElementButtonEvent;
                songHorizontalList.AddElementToList(listElement.transform);
                if(tuneList[i].Active) {
                    listElement.SetListElementDisable(false);
                }
            }
        }

        listsGenerated = true;
    }

    /// <summary>
    /// Collects the songs to list in the popup: every song whose Pack matches name, or every song
    /// at all for a mega pack, in both cases skipping songs whose Price is 0.
    /// </summary>
    private void CreateSongList(int number, string name, string price, string title, bool isMega) {

        List<SongResult> results = new List<SongResult>();
        int songBackgorundGrayIterator = 0;
        for(int i=0; i < songManager.Songs.Length; i++) {
            if((songManager.Songs[i].Pack.ToString() == name || isMega) && songManager.Songs[i].Price != 0) {
                SongResult sr;				
                // The counter advances only for songs that were added, so the shading flag
                // alternates over the visible rows: the 1st, 3rd and 5th rows get true, and the
                // 2nd and 4th get false.
                if(songBackgorundGrayIterator%2==0) {
                    sr = new SongResult(songManager.Songs[i].SongName, songManager.Songs[i].Author, true);
                } else {
                    sr = new SongResult(songManager.Songs[i].SongName, songManager.Songs[i].Author, false);
                }
                results.Add(sr);
                songBackgorundGrayIterator++;
            }
        }
        // The text "Bought" is shown as price 0; any other price text is parsed as an integer, and
        // Int32.Parse throws a FormatException if that text is not numeric.
        if(price != "Bought") {
            MySongsPopup.Price = Int32.Parse(price);
        } else {
            MySongsPopup.Price = 0;
        }
        MySongsPopup.Title = title;
        MySongsPopup.Name = name;
        MySongsPopup.Id = number;
        MySongsPopup.Results = results;
        MySongsPopup.Show();
        // Turns on the background collider so a tap outside the popup reaches
        // BackColliderButtonEvent, which hides the popup.
        backgroundCollider.gameObject.SetActive(true);

    }

    private void onFail(Unibill.PurchaseFailedEvent obj)
    {
        loader.IsActive = false;
        backgroundCollider.gameObject.SetActive(false);
    }

    /// <summary>
    /// The billing state argument is ignored: this method builds the lists whatever state is
    /// passed.
    /// </summary>
    private void onBiller(UnibillState obj)
    {
        loader.IsActive = false;
        GenerateLists();
        horizontalList.RebuildList();
        songHorizontalList.RebuildList();
        horizontalList.SetCollider(0, -1f);
        songHorizontalList.SetCollider(0, -1f);
        // The song list is disabled after the rebuild, so the shop always opens on the purchase
        // list.
        songHorizontalList.DisableList();
    }

    private void onPurchase(Unibill.PurchaseEvent e)
    {
        // The reward comes from the ShopModel entry with the same ID; a product with no such entry
        // still hides the loader and saves below, but grants nothing.
        ShopItem item = Model.Items.Find(p => p.ID == e.PurchasedItem.Id);

        if(item != null)
        {
            // The ad-removal product turns ads off and grants no notes; every other matched
            // product adds its Notes to the player's score.
            if (item.ID == "pl.torvotor.pianobach.disableads") {
                DisableAds();
            } else {
                MyScoreController.NotesPoints += item.Notes;
            }

            // Marks a non-consumable as inactive once its purchase count is 1, but only after the
            // lists exist.
            if(e.PurchasedItem.PurchaseType == PurchaseType.NonConsumable
               && Unibiller.GetPurchaseCount(e.PurchasedItem) == 1 && listsGenerated)
            {
                // When the purchase list is active, its ListButton children are searched by name,
                // which GenerateLists set to the product Id.
                if(horizontalList.ListActiv()) {
                    foreach(Transform childItem in horizontalList.transform.FindChild("ListButton").transform) {
                        if(childItem.name == e.PurchasedItem.Id) {
                            listElement = childItem.GetComponent<ShopListElement>();
                            listElement.Active = false;
                        }
                    }
                } else {
                    // When the purchase list is not active, the element is found by its full scene
                    // path instead, and EnableList then leaves the purchase list enabled.
                    horizontalList.DisableList();
                    listElement  = (GameObject.Find("UI").transform.FindChild("PortraitLandscapeView/Landscape/ListHorizontalObject/ListButton/"+e.PurchasedItem.Id)).GetComponent<ShopListElement>();
                    listElement.Active = false;
                    horizontalList.EnableList();
                }
            }

        }

        // Runs whether or not the product matched, so the loader and the input blocker are always
        // cleared after a purchase result.
        loader.IsActive = false;
        backgroundCollider.gameObject.SetActive(false);
        GameManager.Instance.SaveAll();
    }

    private void DisableAds() {
        GameManager.Instance.GameState.ShowAds = false;
        GameManager.Instance.GameState.Save();
    }
    
    private void listElementButtonEvent(object sender, EventArgs e) {
        // The sender is the element's button gesture, whose parent holds the ShopListElement; that
        // element's name is the product Id to buy.
        ReleaseGesture gesture = (ReleaseGesture)sender;
        ShopListElement listElement = gesture.transform.parent.GetComponent<ShopListElement>();
        StartCoroutine(WaitForLoader(listElement.name));
    }

    /// <summary>
    /// Overload that takes the product Id directly instead of reading it from a gesture.
    /// </summary>
    private void listElementButtonEvent(string item) {
        print(item);
        StartCoroutine(WaitForLoader(item));
    }
    
    private void songListElementButtonEvent(object sender, EventArgs e) {
        ReleaseGesture gesture = (ReleaseGesture)sender;
        ShopListElement songListElement = gesture.transform.parent.GetComponent<ShopListElement>();

        // Passes the pack index, the pack name used to match songs, the displayed price text, the
        // title and the mega flag.
        CreateSongList(songListElement.Id, songListElement.name, songListElement.Price, songListElement.Title, songListElement.IsMega); 
    }

    private void BackColliderButtonEvent(object sender, EventArgs e) {
        if(MySongsPopup.IsActive) {
            MySongsPopup.Hide();
        }
    }

    /// <summary>
    /// Switching happens only while the other list is active, so tapping the button of the list
    /// already shown does nothing.
    /// </summary>
    private void SongsListButtonEvent(object sender, EventArgs e) {
        if(horizontalList.ListActiv()) {
            horizontalList.DisableList();
            songHorizontalList.EnableList();
        }
    }

    private void NotesListButtonEvent(object sender, EventArgs e) {
        if(songHorizontalList.ListActiv()) {
            songHorizontalList.DisableList();
            horizontalList.EnableList();
        }
    }
    
    /// <summary>
    /// Shows the loader and blocks input before buying. The purchase starts after 0.5 seconds of
    /// scaled game time, and onPurchase or onFail clears both the loader and the blocker again.
    /// </summary>
    private IEnumerator WaitForLoader(string name)
    {
        loader.IsActive = true;
        backgroundCollider.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        Torvotor.IAP.IAP.Instance.Buy(name);
    }

    private IEnumerator WaitForCloseLoader()
    {
        yield return new WaitForSeconds(5f);
        loader.IsActive = false;
        backgroundCollider.gameObject.SetActive(false);
    }
}
