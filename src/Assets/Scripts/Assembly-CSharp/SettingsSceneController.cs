/*
 * Runs the settings scene: Awake marks the metronome as used from settings, hides the metronome
 * object and wires the BackButton and the Escape key to one back action. Going back first closes
 * the metronome panel when the metronome setting is on and the panel is open, and only otherwise
 * returns to the previous scene, so one press never does both.
 */
using UnityEngine;
using Torvotor.Utils;
using Torvotor.GUI;
using TouchScript.Gestures;

public class SettingsSceneController : MonoBehaviour 
{
    private GUIButton _backButton;

    private GUIButton backButton
    {
        get
        {
            if(_backButton == null)
            {
                // GameObject.Find only finds active objects by name, so BackButton must exist and
                // be active when this is first read.
                _backButton = GameObject.Find("BackButton").GetComponent<GUIButton>();
            }
            return _backButton;
        }
    }

    // Use this for initialization
    void Awake () 
    {
        MetronomeManagerScript.Instance.settings.metronomeOnSettings = true;
        Metronome.Instance.gameObject.SetActive(false);
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        backButton.RealaseEvent += backButton_RealaseEvent;
	}

    private void LoadingSceneController_OnCloseSceneEvent()
    {
        backButton.RealaseEvent -= backButton_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    // Update is called once per frame
    void Update () 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            BackAction();    
        }
    }

    void backButton_RealaseEvent(object sender, System.EventArgs e)
    {
        BackAction();
    }

    private void BackAction()
    {
        if(GameManager.Instance.GameSettings.IsMetronomeOn &&
            !ReferenceEquals(FindObjectOfType<MetronomeGUIController>(), null) &&
            FindObjectOfType<MetronomeGUIController>().MetronomeIsOpen)
        {
            FindObjectOfType<MetronomeGUIController>().MetronomeHide();
        }
        else
        {
            LoadingSceneController.BackToPreviousScene();
        }
    }
}
