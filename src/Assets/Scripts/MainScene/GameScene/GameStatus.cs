/*
 * Holds a song and a game mode as two settable properties.
 */
using Torvotor.Midi;

public class GameStatus
{


    public Song CurrentSong { get; set; }

    public GameController.GameMode GameMode { get; set; }
}
