/*
 * Counter whose label sits at Text in SettingsScene and at Canvas/Text elsewhere, with GetValue
 * reading the number back from that label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.GUI;

public class CanvasGUICounter:GUICounter
{
	public override LongPressGUIButton PlusButton {
		get {
			return transform.FindChild ("PlusButton").GetComponent<LongPressGUIButton>();
		}
	}
	public override LongPressGUIButton MinusButton {
		get {
			return transform.FindChild ("MinusButton").GetComponent<LongPressGUIButton>();
		}
	}

	protected override Text counterText {
		get {
			if (Application.loadedLevelName.Equals ("SettingsScene")) {
				return transform.FindChild ("Text").GetComponent<Text> ();
			}

			return transform.FindChild ("Canvas/Text").GetComponent<Text> ();	

		}
	}

	void Start ()
	{
		
	}

	void Update ()
	{
		
	}
	public int GetValue ()
	{
		int value ;
		// Text "42" gives 42; empty or non-numeric text such as "abc" falls back to MinValue cast
		// to int.
		if(int.TryParse (counterText.text,out value))
		{
			return value;
		}
		return (int)MinValue;
	}


	protected void OnEnable()
	{	base.OnEnable ();		
	}
	protected void OnDisable()
	{
		base.OnDisable ();

	}

}
