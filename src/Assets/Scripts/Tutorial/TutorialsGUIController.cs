/*
 * Empty MonoBehaviour; attaching it to a GameObject adds no behaviour.
 */
using Torvotor.GUI;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0626, 114, 108

public class TutorialsGUIController : MonoBehaviour {



}
