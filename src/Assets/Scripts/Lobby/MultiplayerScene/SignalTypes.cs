/*
 * Signal kind codes as short strings; UPDATE_SCORE has the text "score".
 */
namespace MPSignals
{
	public class SignalTypes
	{
		public const string READY = "ready";
		public const string LEAVE = "leave";
		public const string PLAY = "play";
		public const string AVATAR = "avatar";
		public const string SONG = "song";
		public const string UPDATE_SCORE = "score";
		public const string RESPONSE = "response";
	}
}
