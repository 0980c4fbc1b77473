// Callers name PlayerStatus both through `using Torvotor.Games.GPMatch;` and as `GPMatch.PlayerStatus` beside `using Torvotor.Games;`.
global using GPMatch = Torvotor.Games.GPMatch;
using System;
using System.Collections.Generic;

namespace Torvotor.Games.GPMatch
{
    public enum PlayerStatus { HOST, GUEST, UNKNOWN }

    /// <summary>A real-time match with one opponent (Google Play room); GamePlatform passes the plugin's room messages on.</summary>
    public class GPMatch
    {
        private List<GPUser> participants = new List<GPUser>();

        public Action<PlayerStatus> OnRoomConnected;
        public Action<bool> OnPeerLeft;
        public Action<List<GPUser>> OnGotParticipants;
        public Action<string> OnDataReceived;
        public Action<bool> OnDataSent;
        public Action<string> OnError;
        public Action OnCanceledInvitation;
        public Action OnCanceledWaitingRoom;

        /// <summary>The other players in the room.</summary>
        public List<GPUser> Participants
        {
            get { return participants; }
            set { participants = value; }
        }

        public void FindMatch()
        {
            AndroidGameCenter.FindMatch();
        }

        public void LeaveMatch()
        {
            participants = new List<GPUser>();
            AndroidGameCenter.leaveMatch();
        }

        public void getParticipants()
        {
            AndroidGameCenter.getParticipants();
        }

        /// <summary>True when the game was opened from an invitation.</summary>
        public bool CheckInvitation()
        {
            return AndroidGameCenter.checkInvitation();
        }

        public void sendMessage(string message)
        {
            AndroidGameCenter.sendMessageToOtherPlayer(message);
        }
    }
}
