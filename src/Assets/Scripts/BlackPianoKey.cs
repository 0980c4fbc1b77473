/// <summary>
/// A black key of the piano (the "Prefabs/BlackPianoKey" prefab).
/// </summary>
public class BlackPianoKey : PianoKey
{
}
