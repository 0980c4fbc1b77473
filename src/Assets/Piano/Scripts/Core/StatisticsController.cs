/*
 * Wires six statistics-screen icon buttons, found by child path under Statistics/icons, to click
 * actions that callers can assign and to a tutorial that runs once. Each button property looks up
 * its GUIButton on first access and caches it. OnEnable subscribes the release handlers and
 * OnDisable removes them. The scores, achievement and both ranking buttons call through the
 * OnMyRankClick, OnAchievementClick and OnRankingClick properties, which fall back to defaults
 * that only log warnings while nothing is assigned. initTutorial registers one tutorial step per
 * button and starts the tutorial only on its first call.
 */
using UnityEngine;
using Torvotor.GUI;
using System;
using Piano;

public class StatisticsController : MonoBehaviour
{
    /// <summary>
    /// Cached button components, filled lazily by the matching properties. ReferenceEquals tests
    /// only the C# reference and skips Unity's overloaded null check, so once set, the cached
    /// reference is always reused.
    /// </summary>
    private GUIButton tunesButton;
    private GUIButton placeWorldButton;
    private GUIButton placeFriendsButton;
    private GUIButton scoresButton;
    private GUIButton boughtSongsButton;
    private GUIButton unlockedAchievementButton;
    private TutorialController tutorialController;

    /// <summary>
    /// Guards initTutorial so the steps are added and the tutorial started only once per instance.
    /// </summary>
    private bool firstRun = true;

    public GameObject TunesButton
    {
        get
        {
            // The Find path is relative to this transform. If the child is missing, Find returns
            // null and the GetComponent call throws instead of caching anything.
            if (ReferenceEquals(tunesButton, null))
            {
                tunesButton = transform.Find("Statistics/icons/tunes").GetComponent<GUIButton>();
            }
            return tunesButton.gameObject;

        }
    }

    public GameObject PlaceWorldButton
    {
        get
        {
            if (ReferenceEquals(placeWorldButton, null))
            {
                placeWorldButton = transform.Find("Statistics/icons/placeWorld").GetComponent<GUIButton>();
            }
            return placeWorldButton.gameObject;
        }
    }

    public GameObject PlaceFriendsButton
    {
        get
        {
            if (ReferenceEquals(placeFriendsButton, null))
            {
                placeFriendsButton = transform.Find("Statistics/icons/placeFriends").GetComponent<GUIButton>();
            }
            return placeFriendsButton.gameObject;
        }
    }

    public GameObject ScoresButton
    {
        get
        {
            if (ReferenceEquals(scoresButton, null))
            {
                scoresButton = transform.Find("Statistics/icons/scores").GetComponent<GUIButton>();
            }
            return scoresButton.gameObject;
        }
    }

    public GameObject BoughtSongsButton
    {
        get
        {
            if (ReferenceEquals(boughtSongsButton, null))
            {
                boughtSongsButton = transform.Find("Statistics/icons/boughtSongs").GetComponent<GUIButton>();
            }
            return boughtSongsButton.gameObject;
        }
    }

    
    public GameObject UnlockedAchievementButton
    {
        get
        {
            if (ReferenceEquals(unlockedAchievementButton, null))
            {
                unlockedAchievementButton = transform.Find("Statistics/icons/unlockAchievement").GetComponent<GUIButton>();
            }
            return unlockedAchievementButton.gameObject;
        }
    }

    /// <summary>
    /// Handler assigned by a caller for the achievement button. While it is null, the getter hands
    /// out defaultAchievementClick.
    /// </summary>
    private Action onAchievementClick;

    /// <summary>
    /// Never returns null, because an unassigned action is replaced by the default, so the release
    /// handlers can invoke it without a check. Assigning null restores the default.
    /// </summary>
    public Action OnAchievementClick
    {
        get
        {
            if (ReferenceEquals(onAchievementClick, null))
            {
                return defaultAchievementClick;
            }
            return onAchievementClick;
        }
        set
        {
            onAchievementClick = value;
        }
    }

    private Action onRankingClick;

    /// <summary>
    /// Invoked by both the world and the friends ranking buttons, so they trigger the same action.
    /// </summary>
    public Action OnRankingClick
    {
        get
        {
            if (ReferenceEquals(onRankingClick, null))
            {
                return defaultRankingClick;
            }
            return onRankingClick;
        }
        set
        {
            onRankingClick = value;
        }
    }

    private Action onMyRankClick;

    public Action OnMyRankClick
    {
        get
        {
            // The static object.Equals is true here only when the field is null, so this getter
            // behaves like the ReferenceEquals checks above.
            if (Equals(onMyRankClick, null))
            {
                return defaultMyRankClick;
            }
            return onMyRankClick;
        }
        set
        {
            onMyRankClick = value;
        }
    }

    /// <summary>
    /// Goes through the properties rather than the fields, so each button is looked up before its
    /// first subscription.
    /// </summary>
    private void OnEnable()
    {
        TunesButton.GetComponent<GUIButton>().RealaseEvent += tunesButton_RealaseEvent;
        PlaceWorldButton.GetComponent<GUIButton>().RealaseEvent += placeWorldButton_RealaseEvent;
        PlaceFriendsButton.GetComponent<GUIButton>().RealaseEvent += placeFriendsButton_RealaseEvent;
        ScoresButton.GetComponent<GUIButton>().RealaseEvent += scoresButton_RealaseEvent;
        BoughtSongsButton.GetComponent<GUIButton>().RealaseEvent += boughtSongsButton_RealaseEvent;
        UnlockedAchievementButton.GetComponent<GUIButton>().RealaseEvent += unlockAchievementButton_RealaseEvent;
    }
    
    /// <summary>
    /// Mirrors OnEnable with the same method groups, so a disable and enable cycle does not stack
    /// duplicate handlers.
    /// </summary>
    private void OnDisable()
    {
        TunesButton.GetComponent<GUIButton>().RealaseEvent -= tunesButton_RealaseEvent;
        PlaceWorldButton.GetComponent<GUIButton>().RealaseEvent -= placeWorldButton_RealaseEvent;
        PlaceFriendsButton.GetComponent<GUIButton>().RealaseEvent -= placeFriendsButton_RealaseEvent;
        ScoresButton.GetComponent<GUIButton>().RealaseEvent -= scoresButton_RealaseEvent;
        BoughtSongsButton.GetComponent<GUIButton>().RealaseEvent -= boughtSongsButton_RealaseEvent;
        UnlockedAchievementButton.GetComponent<GUIButton>().RealaseEvent -= unlockAchievementButton_RealaseEvent;

    }

    /// <summary>
    /// Fallbacks that only log a warning; they run while the matching Action has not been assigned.
    /// </summary>
    private void defaultAchievementClick()
    {
        Debug.LogWarning("Default achievement click");
    }

    private void defaultRankingClick()
    {
        Debug.LogWarning("Default achievement click");
    }

    private void defaultMyRankClick()
    {
        Debug.LogWarning("Default my rank click");
    }

    public void initTutorial()
    {
        Debug.Log("Tutoriale statistics");
        // Only the first call does any work. FindObjectOfType returns the first active
        // TutorialController found in the loaded scenes.
        if (firstRun)
        {
            tutorialController = FindObjectOfType<TutorialController>();
            // Adds six steps, one per icon, from achievements down to tunes, before StartTutorial
            // runs.
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(UnlockedAchievementButton, "Wyświetla achievementy", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(BoughtSongsButton, "Przenosi do sklepu, pokazuje kupione utwory", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(ScoresButton, "Wyświetla nasza rangę", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(PlaceFriendsButton, "Wyświetla ranking znajomych", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(PlaceWorldButton, "Wyświetla światowy ranking", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(TunesButton, "Wyświetla nagrane utwory", true, false));
            tutorialController.StartTutorial();
            firstRun = false;
        }
    }

    private void scoresButton_RealaseEvent(object sender, EventArgs e)
    {
        // Invokes the property, not the field, so the default runs when nothing is assigned.
        OnMyRankClick();
    }

    private void unlockAchievementButton_RealaseEvent(object sender, EventArgs e)
    {
        OnAchievementClick();
    }

    private void boughtSongsButton_RealaseEvent(object sender, EventArgs e)
    {
    }

    private void placeFriendsButton_RealaseEvent(object sender, EventArgs e)
    {
        OnRankingClick();
    }

    private void placeWorldButton_RealaseEvent(object sender, EventArgs e)
    {
        OnRankingClick();
    }

    private void tunesButton_RealaseEvent(object sender, EventArgs e)
    {
    }
}
