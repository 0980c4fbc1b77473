/*
 * Song-list row that marks already played songs with a tick and, when made inactive, greys itself
 * out and turns on a shop button that loads the shop scene. The tick image is found and hidden in
 * Awake, so Song should be assigned after Awake has run. The shop button handler and the
 * scene-close handler are subscribed together, and both are removed when the loading scene closes.
 */
using Torvotor.Midi;
using UnityEngine;

public class ChooseSongRow : SongRowTracks {
    private Song song;
    private UnityEngine.UI.Image tick;
    private bool isActive;

    public override Song Song
    {
        get
        {
            return song;
        }
        set
        {
            base.Song = value;
            song = value;
            if (song.Helper.Played)
            {
                SetTick();
            }
        }
    }

	/// <summary>
	/// Uses new to hide the base Awake, and calls it before looking up the tick.
	/// </summary>
	protected new void Awake()
	{
		base.Awake();
		tick = transform.Find("Tick").GetComponent<UnityEngine.UI.Image>();
		tick.gameObject.SetActive(false);
	}

    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            isActive = value;
            if (isActive)
            {
                GetComponent<Torvotor.GUI.GUIButton>().State = Torvotor.GUI.GUIButtonState.ENABLED;
            }
            else
            {
                GetComponent<Torvotor.GUI.GUIButton>().State = Torvotor.GUI.GUIButtonState.DISABLED;

                UnityEngine.UI.Text[] texts = transform.GetComponentsInChildren<UnityEngine.UI.Text>(true);
                foreach (var t in texts)
                {
                    t.color = new Color(0.6f, 0.6f, 0.6f);
                }

                // Dims every child image to 30% opacity, including the shop button's image, which
                // is why that one is set back to white right after.
                UnityEngine.UI.Image[] images = transform.GetComponentsInChildren<UnityEngine.UI.Image>(true);
                foreach (var i in images)
                {
                    i.color = new Color(0.6f, 0.6f, 0.6f, 0.3f);
                }
                transform.FindChild("ShopButton").GetComponent<UnityEngine.UI.Image>().color = Color.white;
                transform.FindChild("ShopButton").gameObject.SetActive(true);
                transform.FindChild("ShopButton").GetComponent<Torvotor.GUI.GUIButton>().RealaseEvent += ChooseSongRow_RealaseEvent;
                LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
            }
        }
    }

    /// <summary>
    /// Removes both handlers so the static scene-close event no longer references this row once the
    /// scene closes.
    /// </summary>
    void LoadingSceneController_OnCloseSceneEvent()
    {
        transform.FindChild("ShopButton").GetComponent<Torvotor.GUI.GUIButton>().RealaseEvent -= ChooseSongRow_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    void ChooseSongRow_RealaseEvent(object sender, System.EventArgs e)
    {
        LoadingSceneController.LoadScene("ShopScene");
    }

    public void SetTick()
    {
        if (song.Helper.Played)
        {
            tick.gameObject.SetActive(true);
        }
    }
}
