/*
 * Holds one app's data parsed from an XML app element, with its store link wrapped in StoreInfo
 * and an icon sprite set later from a loaded texture.
 */
using System.Xml;
using UnityEngine;

namespace Torvotor.Api
{
	public class StoreInfo
	{
		public string StoreUrl { get; private set; }

		public StoreInfo(string storeUrl)
		{
			StoreUrl = storeUrl;
		}
	}

	/// <summary>
	/// One Torvotor app as the back-end describes it: &lt;app package="..."&gt;&lt;name/&gt;&lt;icon/&gt;&lt;store url="..."/&gt;&lt;/app&gt;
	/// </summary>
	public class AppInfo
	{
		#region Properties
		public string PackageName { get; private set; }

		public string AppName { get; private set; }

		public string AppIconURL { get; private set; }

		public StoreInfo Store { get; private set; }

		public Sprite IconSprite { get; private set; }
		#endregion

		public AppInfo(XmlElement app)
		{
			PackageName = app.GetAttribute("package");
			// The element indexer returns null for a missing child, so an app element without
			// name, icon or store throws here. A missing attribute reads as an empty string.
			AppName = app["name"].InnerText;
			AppIconURL = app["icon"].InnerText;
			Store = new StoreInfo(app["store"].GetAttribute("url"));
		}

		public void setIconTexture(Texture2D texture)
		{
			IconSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
	}
}
