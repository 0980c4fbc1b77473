/*
 * Each time the object is enabled it rolls a bonus multiplier of 2, 3 or 4 and shows it on a child
 * canvas text. While the object is enabled, releasing its GUIButton asks the scene's GameAds to
 * show a rewarded video.
 */
using Torvotor.GUI;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExtraBonus : MonoBehaviour
{
    private const string X2 = "x2";
    private const string X3 = "x3";
    private const string X4 = "x4";
    public int Multiplier;
    private Text multiplierText;
    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so value is 1 to 9. Values 1–5
    /// give 2 (5 in 9), 6–8 give 3 (3 in 9) and 9 gives 4 (1 in 9).
    /// </summary>
    private int multiplier
    {
        get
        {
            int value = UnityEngine.Random.Range(1, 10);
            if (value < 6)
            {
                return 2;
            }
            else if (value < 9)
            {
                return 3;
            }
            else
            {
                return 4;
            }
        }
    }
    private Text MultiplierText {
        get {
            if (multiplierText == null) {
                multiplierText = transform.FindChild("Canvas/Text").GetComponent<Text>();
            }
            return multiplierText;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Removing the handler that OnEnable adds keeps repeated enabling from subscribing it more
    /// than once.
    /// </summary>
    void OnDisable()
    {
        GetComponent<GUIButton>().RealaseEvent -= ExtraBonus_RealaseEvent;
    }
	
	void OnEnable()
	{
        GetComponent<GUIButton>().RealaseEvent += ExtraBonus_RealaseEvent;

        Multiplier = multiplier;
        switch (Multiplier)
        {
            case 2:
                MultiplierText.text = X2;
                break;
            case 3:
                MultiplierText.text = X3;
                break;
            case 4:
                MultiplierText.text = X4;
                break;

            default:
                break;
        }
    }

    void Update()
    {
    }

    private void ExtraBonus_RealaseEvent(object sender, EventArgs e)
    {
        FindObjectOfType<GameAds>().Show("rewardedVideo", true);
    }

}
