/*
 * Shows a combo effect under a child ParticleSystem. showCombo turns on one of three labelled
 * children for the given combo level and then restarts the effect. Each child is found by path on
 * first use and then cached.
 */
using UnityEngine;

public class ComboController : MonoBehaviour
{
    private GameObject comboX2;
    private GameObject comboX3;
    private GameObject comboX5;
    private GameObject pSystem;
    private GameObject wLines;

    private ParticleSystem particleSystem;
    /// <summary>
    /// If the child path is missing, FindChild returns null and reading .gameObject on it throws.
    /// </summary>
    private GameObject ComboX2
    {
        get
        {
            if (comboX2 == null)
            {
                comboX2 = transform.FindChild("ParticleSystem/ComboX2").gameObject;
            }
            return comboX2;
        }
    }

    private GameObject ComboX3
    {
        get
        {
            if (comboX3 == null)
            {
                comboX3 = transform.FindChild("ParticleSystem/ComboX3").gameObject;
            }
            return comboX3;
        }
    }

    private GameObject ComboX5
    {
        get
        {
            if (comboX5 == null)
            {
                comboX5 = transform.FindChild("ParticleSystem/ComboX5").gameObject;
            }
            return comboX5;
        }
    }

    private GameObject PSystem
    {
        get
        {
            if (pSystem == null)
            {
                pSystem = transform.FindChild("ParticleSystem").gameObject;
            }
            return pSystem;
        }
    }

    private GameObject WLines
    {
        get
        {
            if (wLines == null)
            {
                wLines = transform.FindChild("ParticleSystem/White_Lines").gameObject;
            }
            return wLines;
        }
    }

    /// <summary>
    /// First shows ComboX2, Second shows ComboX3 and Third shows ComboX5. Any other value leaves
    /// the three labels as they were.
    /// </summary>
    public void showCombo(GameController.Combo combo)
    {
        switch(combo)
        {
            case GameController.Combo.First:
                ComboX2.SetActive(true);
                ComboX3.SetActive(false);
                ComboX5.SetActive(false);
                break;
            case GameController.Combo.Second:
                ComboX2.SetActive(false);
                ComboX3.SetActive(true);
                ComboX5.SetActive(false);
                break;
            case GameController.Combo.Third:
                   ComboX2.SetActive(false);
                ComboX3.SetActive(false);
                ComboX5.SetActive(true);
                break;
        }
        // Turning White_Lines and the ParticleSystem parent off and then on again makes them go
        // through disable and enable on every call, even when they were already active.
        WLines.SetActive(false);
        PSystem.SetActive(false);
        WLines.SetActive(true);
        PSystem.SetActive(true);
        
    }
}
