/*
 * Signs the player in to or out of the game platform from a single UI button and keeps its label
 * showing the action a click would perform. Awake sets the label from the current connection
 * state, hands PlatformReady to the platform as its ready callback, and clears that callback when
 * the loading controller closes the scene.
 */
using UnityEngine;
using Torvotor.Games;

public class GPGButton : MonoBehaviour
{
    private const string SIGN_IN = "Sign in";
    private const string SIGN_OUT = "Sign out";

    private UnityEngine.UI.Text buttonText;

    private void Awake()
    {
        buttonText = transform.FindChild("Button/Text").GetComponent<UnityEngine.UI.Text>();

        if (GamePlatform.Instance.IsPlayerConnected)
        {
            buttonText.text = SIGN_OUT;
        }
        else
        {
            buttonText.text = SIGN_IN;
        }

        // Plain assignment, so it replaces any earlier callback. The close-scene handler resets it
        // to null.
        GamePlatform.Instance.OnPlatformReady = PlatformReady;
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
    }

    private void LoadingSceneController_OnCloseSceneEvent()
    {
        GamePlatform.Instance.OnPlatformReady = null;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    private void PlatformReady(bool obj)
    {
        // A true argument sets the label to Sign out, the same as a connected player does in
        // Awake.
        if(obj)
        {
            buttonText.text = SIGN_OUT;
        }
        else
        {
            buttonText.text = SIGN_IN;
        }
    }

    public void ClickAction()
    {
        if(!GamePlatform.Instance.IsPlayerConnected)
        {
            GamePlatform.Instance.Connect();
        }
        else
        {
            // On sign-out the label changes at once. On connect it is left for PlatformReady to
            // update.
            GamePlatform.Instance.SignOut(); 
            buttonText.text = SIGN_IN;
        }
    }
}
