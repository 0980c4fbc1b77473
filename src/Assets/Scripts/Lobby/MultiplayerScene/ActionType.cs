/*
 * String codes for each kind of multiplayer signal, grouped in nested classes for ready state,
 * play control, leaving and avatar.
 */
namespace MPSignals
{
	public class ActionType
	{

		public class Ready
		{
			public const string YES = "ready";
			public const string NO = "unready";
			public const string READY_TO_PLAY = "readyToPlay";
		}

		public class Play
		{
			public const string START = "start";
			public const string PAUSE = "pause";
			/// <summary>
			/// Has the same text as SignalTypes.PLAY and Response.PLAY.
			/// </summary>
			public const string PLAY = "play";
		}

		public class Leave
		{
			public const string HOST_LEFT = "host_left";
			public const string GUEST_LEFT = "guest_left";
			public const string PLAYER_LEFT = "player_left";
		}

		public class Avatar
		{
			public const string NONE = "none";
		}
	}
}
