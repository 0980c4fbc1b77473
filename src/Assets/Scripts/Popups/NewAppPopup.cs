/*
 * Shows a list of app rows in a full-screen popup, with a BackCollider behind it that closes the
 * popup when pressed. Awake sets the title, places the popup at the camera's x and y with z -25,
 * and looks up the installer and the RewardAds object. Assigning Results starts addContent, which
 * rescales existing row objects and moves them into the list one per frame. Hide first closes the
 * reward info popup when it is open.
 */
using UnityEngine;
using System.Collections.Generic;
using Torvotor.Api.Installer;
using Torvotor.GUI;
using System.Collections;

public class NewAppPopup : ListFullScreenPopup
{
    private const string RESULT_ROW_PATH = "Prefabs/MainMenuScene/AppInfoRow";
    private const float SINGLE_MOVE_DISTANCE = 100f;
	private const float JUMP_VALUE = -100f;

    private Animator animator;

    private AppInstaller appInstaller;

    private RewardAds freeRewards;

    private Vector3 scaleHelper;

    private List<AppInfoRow> results;
    /// <summary>
    /// When nothing has been assigned, the getter returns a new empty list each time without
    /// storing it.
    /// </summary>
    public List<AppInfoRow> Results
    {
        get
        {
            if (results == null)
            {
                Debug.LogWarning("Returned empty results list");
                return new List<AppInfoRow>();
            }
            return results;
        }
        set
        {
            results = value;
            StartCoroutine(addContent());
        }
    }

    private UnityEngine.Vector3 scale
    {
        get
        {
			return new Vector3(50,50,1);
        }
    }

    private Transform rows;
    private Transform Rows
    {
        get
        {
            if (rows == null)
            {
                rows = FullScreenPopup.transform.Find("List/Rows");
            }
            return rows;
        }
    }
    public VerticalSliderList PopupList
    {
        get
        {
            return List;
        }
    }

    private GUIButton _backCollider;
    private GUIButton backCollider
    {
        get
        {
            if (_backCollider == null)
            {
                _backCollider = transform.FindChild("BackCollider").GetComponent<GUIButton>();
            }
            return _backCollider;
        }
    }

    public override void Hide()
    {
        // Needs a RewardAds object in the scene, since freeRewards is found once in Awake and read
        // here without a check.
        if (freeRewards.Infopopup.IsActive)
        {
            freeRewards.Infopopup.Hide();
        }
        base.Hide();
        // The back collider is turned off as soon as the hide coroutine starts, not after the
        // animation has finished.
        backCollider.gameObject.SetActive(false);
    }

    public override void Show()
    {

        base.Show();
        // Turned on after base.Show, so pressing anywhere on the collider calls Hide.
        backCollider.gameObject.SetActive(true);
    }
    public void Awake()
    {
        Title = "Download apps and get free";
        transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Camera.main.transform.localPosition.y, -25);
        animator = GetComponent<Animator>();
        appInstaller = AppInstaller.Instance;
        freeRewards = FindObjectOfType<RewardAds>();
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        backCollider.RealaseEvent += BackColliderEvent;
    }

    private void LoadingSceneController_OnCloseSceneEvent() {
        backCollider.RealaseEvent -= BackColliderEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    protected override void Start()
    {
        longEventMoveSpeed = 8;
        base.Start();

        initPopup();
        // Set after base.Start so that it applies once the base list set-up has run.
        List.RowsDifference = 150f;
    }

    private void BackColliderEvent(object sender, System.EventArgs e)
    {
        Hide();
    }

    private void initPopup()
    {
        SingleMoveDistance = SINGLE_MOVE_DISTANCE;
        jumpValue = JUMP_VALUE;
    }
    /// <summary>
    /// Rows are existing objects, not prefabs. Each is scaled uniformly, z included, by the
    /// parent's x scale before it is added: for example, a row at (1,1,1) under a parent with x
    /// scale 0.5 becomes (0.5,0.5,0.5).
    /// </summary>
    protected override System.Collections.IEnumerator addContent()
    {
        foreach (var result in Results)
        {
			scaleHelper = result.transform.localScale;
			scaleHelper = scaleHelper * transform.parent.localScale.x;
			result.transform.localScale = scaleHelper;
            List.AddElementToList(result.transform);
            yield return new WaitForEndOfFrame();
        }
        CanShow = true;
    }
}
