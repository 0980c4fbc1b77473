/*
 * Builds TracksScene: the GUI controller, the search script, three screen-placed buttons, and one
 * song list per difficulty. Lists kept only for search and the found-elements text start hidden.
 * The search field's text component is linked, and its changes are sent to the search script.
 */
using Torvotor.GUI;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void TracksScene()
        {
            Put<TracksSceneGUIController>("GUI/TracksSceneGUIController");
            // The searching script is kept so the input field listener below can call it.
            SearchingScript search = Put<SearchingScript>("GUI/SearchingScript");
            foreach (string button in new[] { "BackButton", "SearchButton", "CleanSearchField" })
            {
                Put<GUIButton>("UI/Buttons/" + button);
                Put<ScreenRelativePosition>("UI/Buttons/" + button);
            }
            foreach (string level in new[] { "Easy", "Normal", "Hard" })
            {
                Put<GUIButton>("UI/MusicFolderSearch/Lists/" + level);
                Put<VerticalSliderList>("UI/MusicFolderSearch/Lists/" + level + "/SongsList");
            }
            // the rows kept for the search, out of sight
            Put<VerticalSliderList>("UI/MusicFolderSearch/Lists/TempList/SongsList").transform.parent.gameObject.SetActive(false);
            // Here the SongsList itself is hidden, whereas TempList is hidden one level up at its
            // parent.
            Put<VerticalSliderList>("UI/MusicFolderSearch/Lists/SearchList/SongsList").gameObject.SetActive(false);
            // Goes up two parents, so the whole FoundElements object is hidden.
            Put<Text>("UI/MusicFolderSearch/Lists/FoundElements/Texts/Text").transform.parent.parent.gameObject.SetActive(false);
            Put<ScreenRelativePosition>("UI/MusicFolderSearch/SearchPanel");
            InputField field = Put<InputField>("UI/MusicFolderSearch/SearchPanel/InputField");
            // The field shows its text through this Text, placed on its child.
            field.textComponent = Put<Text>("UI/MusicFolderSearch/SearchPanel/InputField/Text");
            // The typed value v is discarded; ValueChangeCheck is called with no argument.
            field.onValueChanged.AddListener(v => search.ValueChangeCheck());
        }
    }
}
