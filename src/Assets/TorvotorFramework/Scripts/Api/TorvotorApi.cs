using System;
using System.IO;
using Torvotor.Api.Campaign;
using Torvotor.Api.Installer;
using UnityEngine;

namespace Torvotor.Api
{
	/// <summary>
	/// The client of Torvotor's back-end: its campaign (cross promotion) and its list of apps. Kept across scenes.
	/// </summary>
	public class TorvotorApi : MonoBehaviour
	{
		/// <summary>The back-end's base address (campaign.xml and apps.xml under it).</summary>
		public static string BaseUrl = new Uri(Path.Combine(AppContext.BaseDirectory, "TorvotorApi") + "/").AbsoluteUri;

		#region Fields
		private static TorvotorApi instance;

		private Campaigner campaigner;

		private AppInstaller installer;
		#endregion

		#region Properties
		public static TorvotorApi Instance
		{
			get
			{
				if (!instance)
				{
					GameObject go = new GameObject("TorvotorApi");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<TorvotorApi>();
				}
				return instance;
			}
		}

		public Campaigner Campaigner
		{
			get
			{
				if (object.ReferenceEquals(campaigner, null))
				{
					campaigner = new Campaigner();
				}
				return campaigner;
			}
		}

		public AppInstaller Installer
		{
			get
			{
				if (object.ReferenceEquals(installer, null))
				{
					installer = new AppInstaller();
				}
				return installer;
			}
		}
		#endregion

		#region Unity methods
		private void Awake()
		{
			StartCoroutine(Campaigner.Load(BaseUrl));
			StartCoroutine(Installer.Load(BaseUrl));
		}
		#endregion
	}
}
