/*
 * Sets up the VerticalSliderList on the same GameObject during Awake by giving its JumpValue the
 * fixed value -130; the list component is fetched once and cached.
 */
using UnityEngine;
using Torvotor.GUI;

public class SettingsListController : MonoBehaviour 
{
    private const float JUMP_VALUE = -130f;

    private VerticalSliderList settingsList;    

	// Use this for initialization
	void Awake () 
    {
        initList();
	}

    private VerticalSliderList SettingsList
    {
        get
        {
            if(ReferenceEquals(settingsList, null))
            {
                settingsList = GetComponent<VerticalSliderList>();
            }
            return settingsList;
        }
    }

    void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    private void initList()
    {
        SettingsList.JumpValue = JUMP_VALUE;
    }
}
