/*
 * Drives a two-entry drop-down picker for the octave naming style. The "Current" button shows the
 * chosen entry, and the "Item_1" button, visible only while the picker is open, holds the other
 * entry. Pressing Current toggles the open state. Pressing Item_1 swaps the two labels, writes the
 * matching setting, saves it and closes the picker. While open in SettingsScene, the parent list's
 * ListPositionY is raised by MOVE_DISTANCE and any pan closes the picker.
 */
using UnityEngine;
using Torvotor.GUI;
using Piano.Settings;

using TouchScript.Gestures;

public class ComboBox : MonoBehaviour
{
    /// <summary>
    /// Added to the list's ListPositionY on opening and taken back on closing, so every show must
    /// be matched by exactly one hide.
    /// </summary>
    private const float MOVE_DISTANCE = 70f;

    /// <summary>
    /// True while Item_1 is shown; ToggleCombobox and disable read it to decide whether a hide is
    /// due.
    /// </summary>
    private bool active;

    private VerticalSliderList list;

    private GUIButton currentItem;

    private GUIButton firstItem;

    public UnityEngine.UI.Text currentItemName
    {
        get
        {
            // Reads the raw currentItem field rather than CurrentItem, so it only works after the
            // property or Awake has filled it.
            return currentItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
        }
    }

    public UnityEngine.UI.Text firstItemName
    {
        get
        {
            return FirstItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
        }
    }

    /// <summary>
    /// Write-only switch: true restores the collider and normal colors, while false blocks presses,
    /// closes an open picker and greys Current.
    /// </summary>
    public bool Active
    {
        set
        {
            if (value == true)
            {
                enable();
            } else
            {
                disable();
            }
        }
    }

    private VerticalSliderList List
    {
        get
        {
            if (ReferenceEquals(list, null))
            {
                // Looks three parents up, so the ComboBox must sit that deep under the
                // VerticalSliderList; the result is cached after the first lookup.
                list = transform.parent.parent.parent.GetComponent<VerticalSliderList>();
            }

            return list;
        }
    }

    private GUIButton CurrentItem
    {
        get
        {
            if (ReferenceEquals(currentItem, null))
            {
                currentItem = transform.FindChild("Current").GetComponent<GUIButton>();
                currentItem.IsScalable = false;
            }

            return currentItem;
        }
    }

    private GUIButton FirstItem
    {
        get
        {
            if (ReferenceEquals(firstItem, null))
            {
                firstItem = transform.FindChild("Item_1").GetComponent<GUIButton>();
            }

            return firstItem;
        }
    }

    private void Awake()
    {
        // These subscriptions last until the loading controller announces scene close, where the
        // same three are removed.
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        CurrentItem.RealaseEvent += CurrentItem_RealaseEvent;
        FirstItem.RealaseEvent += FirstItem_RealaseEvent;
    }

    private void LoadingSceneController_OnCloseSceneEvent()
    {
        CurrentItem.RealaseEvent -= CurrentItem_RealaseEvent;
        FirstItem.RealaseEvent -= FirstItem_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    void Update()
    {
    }

    private void ToggleCombobox()
    {
        if(active == true)
        {
            hideCombobox();
        }
        else
        {
            showCombobox();
        }
    }

    private void hideCombobox()
    {
        FirstItem.gameObject.SetActive(false);
        active = false;
        // Only SettingsScene moves the list and listens for panning; in other scenes opening and
        // closing just show or hide Item_1.
        if(Application.loadedLevelName.Equals("SettingsScene"))
        {
            List.ListPositionY -= MOVE_DISTANCE;
            List.PanStarted -= List_PressGesture;
        }
    }

    private void showCombobox()
    {        
        FirstItem.gameObject.SetActive(true);
        if (FirstItem.IsScalable)
        {
            FirstItem.IsScalable = false;
        }
        active = true;
        if(Application.loadedLevelName.Equals("SettingsScene"))
        {
            List.ListPositionY += MOVE_DISTANCE;
            // Subscribed only while open, so any pan of the list closes the picker, and
            // hideCombobox unsubscribes it again.
            List.PanStarted += List_PressGesture;
        }
    }

    void List_PressGesture(object sender, System.EventArgs e)
    {
        hideCombobox();
    }

    private void changeCurrentValue()
    {
        // The labels are swapped before the switch, so the setting follows what Current shows
        // afterwards. If Current read C_D and Item_1 read DO_RE, Current now reads DO_RE and the
        // setting becomes Do_Re.
        string currentName = CurrentItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text;

        CurrentItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = FirstItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text;
        FirstItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text = currentName;

        // A label matching neither constant leaves the setting unchanged, yet Save still runs.
        switch (CurrentItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text)
        {
            case OctavesName.DO_RE:
                GameManager.Instance.GameSettings.CurrentOctavesName = Settings.OctavesNames.Do_Re;
                break;
            case OctavesName.C_D:
                GameManager.Instance.GameSettings.CurrentOctavesName = Settings.OctavesNames.C_D;
                break;
        }

        // Only GameScene has a KeyboardGenerator to redraw with the new names.
        if(Application.loadedLevelName == "GameScene")
        {
            FindObjectOfType<KeyboardGenerator>().RefreshOctave();
        }
        GameManager.Instance.GameSettings.Save();
    }

    private void disable()
    {
        CurrentItem.GetComponent<BoxCollider2D>().enabled = false;

        // Closing here gives back the list offset and drops the pan handler before presses are
        // blocked.
        if(active)
        {
            hideCombobox();
        }

        CurrentItem.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().color = Color.gray;
        CurrentItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().color = Color.gray;
    }

    private void enable()
    {
        CurrentItem.GetComponent<BoxCollider2D>().enabled = true;

        CurrentItem.transform.FindChild("Image").GetComponent<UnityEngine.UI.Image>().color = Color.white;
        // A fixed RGB text color is used for the enabled state, in place of the grey set by
        // disable.
        CurrentItem.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>().color = new Color(0.98039216f, 0.8117647f, 0.40784314f);
    }

    void FirstItem_RealaseEvent(object sender, System.EventArgs e)
    {
        // Swap first, then toggle; Item_1 is only visible while open, so this toggle closes the
        // picker.
        changeCurrentValue();
        ToggleCombobox();
    }

    void CurrentItem_RealaseEvent(object sender, System.EventArgs e)
    {
        // Item_1's ReleaseGesture is switched back on if something turned it off, before the
        // picker opens or closes.
        if(!FirstItem.GetComponent<ReleaseGesture>().enabled)
        {
            FirstItem.GetComponent<ReleaseGesture>().enabled = true;
        }
        ToggleCombobox();
    }
}
