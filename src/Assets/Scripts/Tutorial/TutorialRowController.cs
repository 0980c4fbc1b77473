/*
 * Drives one row of a tutorial list. AssignTutorial copies a tutorial's name into the child Text
 * and keeps its description. IsActive tints the child Background image between translucent white
 * and translucent black.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0626, 114, 108

public class TutorialRowController : MonoBehaviour {

    public string Description
    {
        get { return description; }
        private set { }
    }
    public string Name
    {
        get { return name; }
        private set { }
    }

    public bool IsActive
    {
        get { return isActive; }
        set
        {
            isActive = value;

            if (isActive)
            {
                transform.Find("Background").GetComponent<Image>().color = activeColor;
            }
            else
            {
                transform.Find("Background").GetComponent<Image>().color = inactiveColor;
            }

        }
    }

    private string description;
    /// <summary>
    /// Hides the inherited Object.name, so Name returns the tutorial title while the GameObject
    /// itself is renamed separately through gameObject.name.
    /// </summary>
    private string name;
    private bool isActive = false;

    private Text nameText;

    /// <summary>
    /// Alpha 50/255 is about 0.2, so both tints stay mostly transparent.
    /// </summary>
    private Color activeColor = new Color(1, 1, 1, 50f / 255f);
    private Color inactiveColor = new Color(0, 0, 0, 50f / 255f);

    private void Awake()
    {
        transform.Find("Background").GetComponent<Image>().color = inactiveColor;
        // AssignTutorial writes through nameText, so it needs Awake to have run first.
        nameText = transform.Find("Text").GetComponent<Text>();
    }

    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AssignTutorial(TutorialsDescription.Tutorial tutorial, Transform parent)
    {

        name = tutorial.Name;
        nameText.text = name;
        description = tutorial.Description;
        transform.parent = parent;
        gameObject.name = "tutorial";


    }



   




}
