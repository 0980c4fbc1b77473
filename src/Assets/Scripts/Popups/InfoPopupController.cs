/*
 * Provides one InfoPopup, found in the scene on first use and cached. When none is found, it
 * instantiates one loaded through Resources and logs a warning asking for the prefab to be placed
 * in the scene.
 */
using UnityEngine;
using Torvotor.GUI;

public class InfoPopupController : MonoBehaviour {
    private const string PREFAB_PATH = "";

    private InfoPopup infoPopup;
    private InfoPopup InfoPopup {
        get {
            if(infoPopup == null) {
                infoPopup = FindObjectOfType<InfoPopup>();
                if(!infoPopup) {
                    infoPopup = Instantiate(Resources.Load<InfoPopup>(string.Empty));
                    Debug.LogWarning ("You should put InfoPopup.prefab on scene");
                }
            }
            return infoPopup;
        }
    }

    public static void ShowInfoPopup (string note, System.Action afterClose) { 

    }

    private void Start () {
    }

    private void Update () {

    }
}
