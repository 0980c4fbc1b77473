/*
 * Holds a two-field signal message that is sent as a JSON object keyed "signalType" and "action".
 * The JSON constructor parses that same form back into a message. The static helpers serialize a
 * message and pass it to GamePlatform.Instance.Match.sendMessage.
 */
using System;
using UnityEngine;
using SimpleJSON;
using Torvotor.Games;

public class SimpleMessage
{
	
	private const string _signalType = "signalType";
	private const string _action = "action";

	private string signalType;
	private string action;

	/// <summary>
	/// A null argument is only logged; the constructor returns early and both fields stay null.
	/// </summary>
	public SimpleMessage(string signalType, string action)
	{
		if (signalType == null || action == null) 
		{
			Debug.LogError ("Singal type and action must be not null");
			return;
		}
		this.signalType = signalType;
		this.action = action;
	}
	
	/// <summary>
	/// Reads back the form written by ToString, using JSONNode's implicit conversion to string.
	/// </summary>
	public SimpleMessage(string json)
	{
		JSONNode message = JSON.Parse (json);

		this.action = message [_action];
		this.signalType = message [_signalType];
	}

	/// <summary>
	/// A null value only produces a warning and is still returned, so callers must handle null.
	/// </summary>
	public string SignalType
	{
		get 
		{
			if (signalType == null) {
				Debug.LogWarning ("Signal type is null");
			}

			return signalType;
		}
		set
		{
			signalType = value;
		}
	}
	
	public string Action
	{
		get
		{
			if (action == null) 
			{
				Debug.LogWarning ("Action is null");
			}
			return action;
		}
		set
		{
			action = value;
		}
	}

	/// <summary>
	/// This string is the wire format the sendMessage overloads transmit.
	/// </summary>
	public override string ToString()
	{
		JSONClass message = new JSONClass ();

		message.Add (_signalType, signalType);
		message.Add (_action, action);

		return message.ToString ();
	}

	public static void sendMessage(string msg)
	{
		GamePlatform.Instance.Match.sendMessage (msg);
	}

	public static void sendMessage(SimpleMessage msg)
	{
		GamePlatform.Instance.Match.sendMessage (msg.ToString ());
	}

	public static void sendMessage(string signalType, string action)
	{
		SimpleMessage msg = new SimpleMessage (signalType, action);
		sendMessage (msg);
	}
}
