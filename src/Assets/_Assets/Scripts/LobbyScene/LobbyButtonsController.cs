/*
 * Shows or hides the lobby's three mode buttons together through a write-only IsActive property.
 * Each button is found by child name on first use and cached in a field for later calls.
 */
using UnityEngine;

/// <summary>
/// Lobby buttons controller.
/// </summary>
public class LobbyButtonsController : MonoBehaviour
{
	/// <summary>
	/// Active this instance to show buttons of Lobby scene.
	/// </summary>
	public bool IsActive {
		// There is no getter, so the current state cannot be read back; true activates all three
		// buttons and false deactivates them.
		set {
			if (value == true) {
				showButtons();
			} else {
				hideButtons();
			}
		}
	}

	#region Private fields & properties
	GameObject quickGameButton;

	GameObject inviteFriendsButton;

	GameObject splitScreenButton;

	GameObject QuickGameButton {
		get {
			// ReferenceEquals tests for a real null, not Unity's destroyed-object equality, so a
			// cached button that was destroyed is not looked up again.
			if (ReferenceEquals(quickGameButton, null))
				quickGameButton = transform.Find("QuickGameButton").gameObject;
			return quickGameButton;
		}
	}

	GameObject InviteFriendsButton {
		get {
			if (ReferenceEquals(inviteFriendsButton, null))
				inviteFriendsButton = transform.Find("InviteFriendsButton").gameObject;
			return inviteFriendsButton;
		}
	}

	GameObject SplitScreenButton {
		get {
			if (ReferenceEquals(splitScreenButton, null))
				splitScreenButton = transform.Find("SplitScreenButton").gameObject;
			return splitScreenButton;
		}
	}
	#endregion

	#region Private methods
	void hideButtons()
	{
		QuickGameButton.SetActive(false);
		InviteFriendsButton.SetActive(false);
		SplitScreenButton.SetActive(false);
	}

	void showButtons()
	{
		QuickGameButton.SetActive(true);
		InviteFriendsButton.SetActive(true);
		SplitScreenButton.SetActive(true);
	}
	#endregion
}
