/*
 * Holds the string code for a play response in multiplayer signals.
 */
namespace MPSignals
{
	public class Response
	{
		public const string PLAY = "play";
	}
}
