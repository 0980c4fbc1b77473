/*
 * Builds MultiplayerScene: the lobby with its buttons, a room holding the song list and separate
 * host and guest panels, each panel with two user panels that have lights, and an info popup. The
 * room and both panels start inactive.
 */
using Torvotor.GUI;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void MultiplayerScene()
        {
            Put<LobbyController>("Lobby");
            Put<LobbyButtonsController>("Lobby/Buttons");
            Put<RoomController>("Lobby/Room").gameObject.SetActive(false);
            Put<MPSongListController>("Lobby/Room/ListObject");
            Put<VerticalSliderList>("Lobby/Room/ListObject/Background/List");
            Put<HostController>("Lobby/Room/HostPanel").gameObject.SetActive(false);
            Put<GuestControlle>("Lobby/Room/GuestPanel").gameObject.SetActive(false);
            // Gives four user panels in all, Host and Guest inside each of HostPanel and
            // GuestPanel, each with its own LightsController.
            foreach (string panel in new[] { "HostPanel", "GuestPanel" })
            {
                foreach (string user in new[] { "Host", "Guest" })
                {
                    Put<UserPanelController>("Lobby/Room/" + panel + "/UserPanel/" + user);
                    Put<LightsController>("Lobby/Room/" + panel + "/UserPanel/" + user + "/Lights");
                }
            }
            Put<InfoPopup>("InfoPopup");
            // Only the inner popup object is hidden; its InfoPopup parent stays active.
            Engine.SceneObject("InfoPopup/InfoPopup").SetActive(false);
        }
    }
}
