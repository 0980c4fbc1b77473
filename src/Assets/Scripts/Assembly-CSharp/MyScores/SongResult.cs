/// <summary>
/// A song row of a pack's list: its title, author and whether its row has the background.
/// </summary>
public class SongResult
{
	public string SongTitle { get; private set; }
	public string SongAuthor { get; private set; }
	public bool ShowBackground { get; private set; }

	public SongResult(string title, string author, bool showBackground)
	{
		SongTitle = title;
		SongAuthor = author;
		ShowBackground = showBackground;
	}
}
