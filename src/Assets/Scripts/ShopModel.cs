using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ShopItem
{
	public string ID;
	public Sprite Icon;
	public int Notes;
}

/// <summary>
/// The shop's in-app products as the scene sets them: billing id, icon and the notes a pack gives.
/// </summary>
public class ShopModel : MonoBehaviour
{
	public List<ShopItem> Items = new List<ShopItem>
	{
		new ShopItem { ID = "pl.torvotor.pianobach.notes1000", Notes = 1000 },
		new ShopItem { ID = "pl.torvotor.pianobach.notes3000", Notes = 3000 },
		new ShopItem { ID = "pl.torvotor.pianobach.notes7000", Notes = 7000 },
		new ShopItem { ID = "pl.torvotor.pianobach.notes15000", Notes = 15000 },
		new ShopItem { ID = "pl.torvotor.pianobach.disableads" }
	};
}
