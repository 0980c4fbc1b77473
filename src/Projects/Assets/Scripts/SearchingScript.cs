/*
 * Filters the scene's song rows by the text in a search field. On each text change,
 * ValueChangeCheck either hides the three difficulty lists and moves every row whose name or
 * author contains the query (ignoring case) into a search list, or, when the text is empty, hides
 * the search list and shows and refreshes the difficulty lists again. Awake must run first, since
 * it finds all the scene objects by fixed paths. Both modes call ResetList first, so rows from an
 * earlier search are put back before the list is rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.GUI;
using System.Collections.Generic;

public class SearchingScript : MonoBehaviour {

	private TracksSceneGUIController	 tracksGUI;

	private VerticalSliderList		 	 searchList;
	private InputField					 inputField;

	private GameObject					 elementsFound;
	private Text 						 elementsFoundNumber;

	int counter;

	public void ValueChangeCheck()
	{
		if(inputField.text == string.Empty)
			TurnNormalMode();
		else
			TurnSearchMode();

		
		// The count is read after the mode switch, so in normal mode it shows the emptied search
		// list.
		elementsFoundNumber.text = "Elements found: " + searchList.ListChildCounts.ToString();
	}

	private void Awake()
	{
		tracksGUI 			= GameObject.Find("GUI").transform.GetChild(0).GetComponent<TracksSceneGUIController>();
		inputField			= GameObject.Find("UI").transform.FindChild("MusicFolderSearch/SearchPanel/InputField").GetComponent<InputField>();
		searchList 			= GameObject.Find("UI").transform.FindChild("MusicFolderSearch/Lists/SearchList/SongsList").GetComponent<VerticalSliderList>();

		searchList.JumpValue = -150;

		elementsFound		= GameObject.Find("UI").transform.FindChild("MusicFolderSearch/Lists/FoundElements").gameObject;
		elementsFoundNumber = elementsFound.transform.FindChild("Texts/Text").GetComponent<Text>();
	}

	private void TurnSearchMode()
	{
		elementsFound.SetActive (true);

		searchList.gameObject.SetActive(true);
		// Spacing scales with the camera's visible width, 2 * orthographicSize * aspect; for
		// example, size 5 and aspect 1.6 give a width of 16, so (208 - 208) / 3 = 0.
		searchList.RowsDifference = (13f * (2 * Camera.main.orthographicSize * Camera.main.aspect) - 208) / 3;

		tracksGUI.easyList.transform.parent.gameObject.SetActive(false);
		tracksGUI.normalList.transform.parent.gameObject.SetActive(false);
		tracksGUI.hardList.transform.parent.gameObject.SetActive(false);
			
		ResetList();
		
		searchList.SliderOn = false;
		searchList.ResetSlider();
		counter = 0;
			
		for(int i = 0; i < tracksGUI.songsList.Count; i++)
		{
	
			if(tracksGUI.songsList[i].GetSongName().ToLower().Contains(inputField.text.ToLower()) || tracksGUI.songsList[i].GetSongAuthor().ToLower().Contains(inputField.text.ToLower()))
			{
				// The counter counts only matching rows, so backgrounds alternate by position in
				// the results rather than by index in songsList.
				if(counter % 2 == 0)
					tracksGUI.songsList[i].SetBackground(true);
				else
					tracksGUI.songsList[i].SetBackground(false);
	
				searchList.AddElementToList(tracksGUI.songsList[i].transform);
				counter ++;
			}
		}
		// The slider is turned on only when the matched rows are taller than the list's visible
		// area.
		if(searchList.ListHeight > searchList.ColliderSize.y)
			searchList.SliderOn = true;
	}
		
	private void TurnNormalMode()
	{
		ResetList ();

		elementsFound.SetActive (false);

		searchList.gameObject.SetActive(false);

		tracksGUI.easyList.transform.parent.gameObject.SetActive(true);
		tracksGUI.easyList.RefreshList();
		
		tracksGUI.normalList.transform.parent.gameObject.SetActive(true);
		tracksGUI.normalList.RefreshList();
		
		tracksGUI.hardList.transform.parent.gameObject.SetActive(true);
		tracksGUI.hardList.RefreshList();
	}
	
	private void ResetList()
	{
		List<SongRowTracks> moveTheseBack = new List<SongRowTracks>(searchList.GetComponentsInChildren<SongRowTracks>());
		foreach(SongRowTracks tmp in moveTheseBack)
		{
			// Each row goes back under the first child of tmpList.
			tmp.transform.SetParent(tracksGUI.tmpList.transform.GetChild(0));
		}
		
		searchList.ClearList();
	}
}
