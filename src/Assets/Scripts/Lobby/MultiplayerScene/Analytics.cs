/*
 * Sends game events to Unity Analytics as custom events.
 */
using UnityEngine.Analytics;
using System.Collections.Generic;

public class Analytics {

	public enum TypeOfEvent
	{
		CHANGE_SCENE, CLICK_ADVERT, MIDIPLAYER_CRASH, SONG, LOADING, LessonCompleted
	}

	public static void SendEvent(TypeOfEvent type, Dictionary<string, object> eventData)
	{
		// The full namespace path is needed because this class's own name, Analytics, would be
		// found first; the event name is the enum member's name, such as "SONG".
		UnityEngine.Analytics.Analytics.CustomEvent (type.ToString (), eventData);
	}
}
