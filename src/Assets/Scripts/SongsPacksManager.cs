using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The song packs sold in the shop for notes (Resources/Songs/SongsPacks); the mega pack, holding every priced song,
/// is the last. A pack bought is no longer available; that is saved in PlayerPrefs.
/// </summary>
public class SongsPacksManager
{
	[Serializable]
	public class SongsPack
	{
		public string name;
		public Sprite icon;
		public int price;
		public bool isMega;
		public int pack;
		public bool avaible;
	}

	#region Fields
	private const string PACKS_LIST_PATH = "Songs/SongsPacks";
	private const string ICONS_PATH = "Sprites/SongsPacks/";
	private const string AVAIBLE_KEY = "SongsPackAvaible_";

	public SongsPack[] songsPack;
	#endregion

	public SongsPacksManager()
	{
		string[] lines = Resources.Load<TextAsset>(PACKS_LIST_PATH).text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		songsPack = lines.Skip(1).Select(line => line.Split(';')).Select(row => new SongsPack {
			name = row[0],
			icon = Resources.Load<Sprite>(ICONS_PATH + row[1]),
			price = Int32.Parse(row[2]),
			isMega = Boolean.Parse(row[3]),
			pack = Int32.Parse(row[4])
		}).ToArray();
		foreach (SongsPack pack in songsPack)
			pack.avaible = PlayerPrefs.GetInt(AVAIBLE_KEY + pack.pack, 1) == 1;
	}

	public void Save()
	{
		foreach (SongsPack pack in songsPack)
			PlayerPrefs.SetInt(AVAIBLE_KEY + pack.pack, pack.avaible ? 1 : 0);
		PlayerPrefs.Save();
	}
}
