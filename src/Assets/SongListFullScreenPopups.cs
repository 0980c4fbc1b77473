/*
 * A shop popup for one song pack lists the pack's songs, shows the price on its buy button and
 * handles the purchase. Setting Results starts addContent, which rebuilds the rows one per frame,
 * then re-activates the buy button and sets CanShow. Start caches the price text, the shop
 * controller and InfoPopup, and hooks BuySongs to the button; both subscriptions are removed when
 * the loading scene raises its close event. A purchase spends notes, marks the pack and its songs
 * as bought, updates matching shop elements and saves the pack and song managers.
 */
using UnityEngine;
using System.Collections;
using System;
using Torvotor.GUI;
using System.Collections.Generic;
using Torvotor.Games;
using UnityEngine.UI;

public class SongListFullScreenPopup : ListFullScreenPopup
{
    private const string INFO_POPUP_PREFAB_PATH = "Prefabs/Popups/InfoPopup";
    private Torvotor.GUI.GUIButton _buyButton;
    private Torvotor.GUI.GUIButton buyButton
    {
        get
        {
            // Unity's overloaded == treats a destroyed component as null, so a destroyed button is
            // looked up again.
            if (_buyButton == null)
            {
                _buyButton
                    = transform.Find(@"FullScreenPopup/BuyButton").GetComponent<GUIButton>();
            }
            return _buyButton;
        }
    }
    private const string RESULT_ROW_PATH = "Prefabs/Popups/Rows/SongRowShop";
    private const float SINGLE_MOVE_DISTANCE = 100;
    private const float JUMP_VALUE = -120;
    private int price, id;
    private Text priceText;
    private List<SongResult> results;
    private Vector3 scale { get { return new Vector3(1, 1, 1); } }
    private ShopGUIController shopGui;
    private Transform rows;
    InfoPopup InfoPopup;

    public int Id { 
        get 
        { 
            return id; 
        } 
        set 
        { 
            id = value; 
        } 
    }
    private Transform Rows
    {
        get
        {
            // ReferenceEquals skips Unity's null overload, so the transform is found once and kept
            // even if it is destroyed later.
            if (ReferenceEquals(rows, null))
            {
                rows = FullScreenPopup.transform.Find(@"List/Rows");
            }
            return rows;
        }
    }

    public int Price { 
        get { return price; } 
        set 
        {
            price = value;
            // priceText is assigned in Start, so Price must be set only after Start has run.
            priceText.text = price.ToString();
        } 
    }

    public List<SongResult> Results
    {
        get
        {
            // When no results are set this returns an empty list, so the purchase loop over
            // Results does nothing.
            if (ReferenceEquals(results, null))
                return new List<SongResult>();
            else
                return results;
        }

        set
        {
            results = value;
            StartCoroutine(addContent());
        }
    }

    public override void Hide()
    {
        // InfoPopup is found in Start, so Hide needs Start to have run.
        if (InfoPopup.IsActive)
        {
            InfoPopup.Hide();
        }
        CanShow = true;
        ShopGUIController.backgroundCollider.gameObject.SetActive(false);
        base.Hide();
    }
    public override void Show()
    {

        // A free pack hides the buy button, but addContent sets it active again when it finishes
        // loading rows.
        if (Price == 0)
        {
            buyButton.gameObject.SetActive(false);
        }
        base.Show();
    }



    // Use this for initialization
    void Start()
    {
        priceText = transform.Find("FullScreenPopup/BuyButton/Canvas/Text").GetComponent<Text>();
        shopGui = GameObject.Find("GUI/GUIController").GetComponent<ShopGUIController>();
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        buyButton.RealaseEvent += new EventHandler<System.EventArgs>(BuySongs);
        longEventMoveSpeed = 8;
        InfoPopup = GameObject.Find("InfoPopup").GetComponent<InfoPopup>();
        initPopup();
        // Here base.Start runs after this popup's own setup, unlike in the rank popups.
        base.Start();
    }

    void LoadingSceneController_OnCloseSceneEvent()
    {
        buyButton.RealaseEvent -= new EventHandler<System.EventArgs>(BuySongs);
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    private void initPopup()
    {
        SingleMoveDistance = SINGLE_MOVE_DISTANCE;
        jumpValue = JUMP_VALUE;
    }

    private void BuySongs(object sender, System.EventArgs e)
    {
        // Notes are checked against GameState but deducted through MyScoreController.
        if (GameManager.Instance.GameState.NotesPoints >= price)
        {
            GameManager.Instance.GameState.BoughtSongs++;
            buyButton.gameObject.SetActive(false);
            MyScoreController.NotesPoints = MyScoreController.NotesPoints - price;
            shopGui.songsPacksManager.songsPack[id].avaible = false;

            // Buying the last pack, e.g. id 2 of 3 packs, calls SetListElementDisable(false) on
            // every shop element and marks every other pack unavailable as well.
            if (id == (shopGui.songsPacksManager.songsPack.Length - 1))
            {
                foreach (ShopListElement item in shopGui.songHorizontalList.transform.GetChild(0).GetComponentsInChildren<ShopListElement>())
                {
                    item.SetListElementDisable(false);
                }
                for (int i = 0; i < shopGui.songsPacksManager.songsPack.Length - 1; i++)
                {
                    shopGui.songsPacksManager.songsPack[i].avaible = false;
                }
            }
            else if (!shopGui.songsPacksManager.songsPack[0].avaible && !shopGui.songsPacksManager.songsPack[1].avaible)
            {
                shopGui.songsPacksManager.songsPack[shopGui.songsPacksManager.songsPack.Length - 1].avaible = false;
                foreach (ShopListElement item in shopGui.songHorizontalList.transform.GetChild(0).GetComponentsInChildren<ShopListElement>())
                {
                    if (item.name == shopGui.songsPacksManager.songsPack[shopGui.songsPacksManager.songsPack.Length - 1].pack.ToString())
                    {
                        item.SetListElementDisable(false);
                    }
                }
            }

            foreach (ShopListElement item in shopGui.songHorizontalList.transform.GetChild(0).GetComponentsInChildren<ShopListElement>())
            {
                // The element for this pack is matched by GameObject name against the popup's
                // Name.
                if (item.name == this.Name)
                {
                    item.SetListElementDisable(false);
                }
            }

            foreach (SongResult result in Results)
            {
                // Each song in the pack is marked purchased by its title.
                shopGui.songManager.SetItemToPurchased(result.SongTitle);
            }




            // Saving happens after all changes, and the song manager sorts before it saves.
            shopGui.songsPacksManager.Save();
            shopGui.songManager.Sort();
            shopGui.songManager.Save();
            InfoPopup.Setup("Purchased: " + Title, null);
            InfoPopup.Show();
        }
        else
        {
            InfoPopup.Setup("You have too few musical notes", null);
            InfoPopup.Show();
        }
    }

    protected override IEnumerator addContent()
    {
        // Clearing first makes a new Results assignment replace the rows instead of adding to
        // them.
        List.ClearList();
        foreach (var result in Results)
        {

            MySongtRowController go = Instantiate(Resources.Load<MySongtRowController>(RESULT_ROW_PATH));
            go.SongResult = result;
            List.AddElementToList(go.transform);
            go.transform.localScale = scale;
            yield return new WaitForEndOfFrame();
        }
        // The slider resets only after every row is added, and only then does the popup allow
        // showing.
        resetSlider();
        buyButton.gameObject.SetActive(true);
        CanShow = true;
    }
}
