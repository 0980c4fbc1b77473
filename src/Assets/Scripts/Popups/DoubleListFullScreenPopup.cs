/*
 * Drives a full-screen popup with two VerticalSliderList children, only one of which is shown at a
 * time and acts as the List that the base list popup scrolls. Pressing either child of
 * ChangeListButton calls showFirstList or showSecondList. Those switch CurrentList and swap the
 * button sprites to mark the chosen list. Subclasses fill the lists through addContentToFirstList
 * and addContentToSecondList, while the single-list addContent throws. Button handlers are
 * attached in Start and detached when the loading scene controller reports that the scene is
 * closing.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;

public abstract class DoubleListFullScreenPopup : ListFullScreenPopup {

    public Sprite firstButtonOn;
    public Sprite secondButtonOn;
    public Sprite firstButtonOff;
    public Sprite SecondButtonOff;

    /// <summary>
    /// Write-only: true puts firstButtonOn on the first button's SpriteRenderer, and false puts
    /// firstButtonOff.
    /// </summary>
    private bool firstButtonActive {
        set {
            if(value) {
                firstListButton.GetComponent<SpriteRenderer>().sprite = firstButtonOn;
            }else {
                firstListButton.GetComponent<SpriteRenderer>().sprite = firstButtonOff;				
            }
        }
    }

    private bool secondButtonActive {
        set {
            if(value) {
                secondListButton.GetComponent<SpriteRenderer>().sprite = secondButtonOn;
            }else {
                secondListButton.GetComponent<SpriteRenderer>().sprite = SecondButtonOff;				
            }
        }
    }

    public enum LIST {
        FIRST,
        SECOND
    }

    private LIST currentList;
    /// <summary>
    /// The setter hides the list that List returns before the assignment and shows the one it
    /// returns after, because List reads currentList. For example, going from FIRST to SECOND
    /// deactivates FirstList, then runs the slider reset, the position-listener restart and the
    /// height check with SecondList as List. Assigning the current value does nothing.
    /// </summary>
    protected LIST CurrentList {
        get {
            return currentList;
        }
        set {
            if(currentList != value) {
                List.gameObject.SetActive (false);
                currentList = value;
                setSliderValue ();
                restartListPositionListener ();
                List.gameObject.SetActive (true);
                checkListHeight ();
            }
        }
    }

    /// <summary>
    /// Only forwards to the base SingleMoveDistance; it adds no behaviour of its own.
    /// </summary>
    protected float SingleMoveDistance {
        get {
            return base.SingleMoveDistance;
        }
        set {
            base.SingleMoveDistance = value;
        }
    }

    /// <summary>
    /// Found once by the child name FirstList under FullScreenPopup and cached; SecondList below
    /// works the same way.
    /// </summary>
    private VerticalSliderList firstList;
    protected VerticalSliderList FirstList {
        get {
            if(firstList == null) {
                firstList = FullScreenPopup.transform.Find ("FirstList").GetComponent<VerticalSliderList>();
            }
            return firstList;
        }
    }

    private VerticalSliderList secondList;
    protected VerticalSliderList SecondList {
        get {
            if(secondList == null) {
                secondList = FullScreenPopup.transform.Find ("SecondList").GetComponent<VerticalSliderList>();
            }
            return secondList;
        }
    }

    /// <summary>
    /// Looked up by path on every access rather than cached, as is secondListButton.
    /// </summary>
    private GUIButton firstListButton {
        get {
            return FullScreenPopup.transform.Find ("ChangeListButton/First").GetComponent<GUIButton>();
        }
    }

    private GUIButton secondListButton {
        get {
            return FullScreenPopup.transform.Find	 ("ChangeListButton/Second").GetComponent<GUIButton>();
        }
    }

    /// <summary>
    /// Every value other than SECOND, including the default FIRST, resolves to FirstList.
    /// </summary>
    protected override VerticalSliderList List {
        get {
            if(currentList == LIST.SECOND) {
                return SecondList;
            }
            return FirstList;
        }
    }

    protected void Start () {
        base.Start ();
        firstListButton.RealaseEvent += firstListButton_RealaseEvent;
        secondListButton.RealaseEvent += secondListButton_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
    }

    /// <summary>
    /// Removes this handler as well, so a later scene close does not call it again.
    /// </summary>
    private void LoadingSceneController_OnCloseSceneEvent() {
        firstListButton.RealaseEvent -= firstListButton_RealaseEvent;
        secondListButton.RealaseEvent -= secondListButton_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    /// <summary>
    /// Resets both lists, not just the visible one, so whichever list is switched to starts at
    /// position zero with the same jumpValue.
    /// </summary>
    protected override void resetPosition () {
        SecondList.ListPositionY = FirstList.ListPositionY = 0;
        SecondList.JumpValue = FirstList.JumpValue = jumpValue;
    }

    private void firstListButton_RealaseEvent(object sender, System.EventArgs e) {
        showFirstList ();
    }

    private void secondListButton_RealaseEvent(object sender, System.EventArgs e) {
        showSecondList ();
    }

    private void showFirstList() {
        CurrentList = LIST.FIRST;
        firstButtonActive = true;
        secondButtonActive = false;
    }

    private void showSecondList() {
        CurrentList = LIST.SECOND;
        firstButtonActive = false;
        secondButtonActive = true;
    }

    /// <summary>
    /// A double-list popup has no single content source, so any call through the base path fails
    /// loudly.
    /// </summary>
    protected override IEnumerator addContent () {
        throw new System.Exception ("Use addContentToFirstList or addContentToSecondList instead");
    }

    protected abstract IEnumerator addContentToFirstList ();
    protected abstract IEnumerator addContentToSecondList ();
}
