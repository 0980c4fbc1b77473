using System;
using System.Collections.Generic;
using System.Xml;

namespace Torvotor.Api.Campaign
{
	public class CampaignAppInfo : AppInfo
	{
		public CampaignAppInfo(XmlElement app) : base(app)
		{
		}
	}

	/// <summary>
	/// Torvotor's current campaign: the apps promoted by full screen adverts.
	/// </summary>
	public class Campaigner : ApiModule
	{
		public Action OnCampaignerReady;

		private List<CampaignAppInfo> apps = new List<CampaignAppInfo>();

		protected override string FileName
		{
			get { return "campaign.xml"; }
		}

		protected override void Parse(XmlDocument xml)
		{
			apps.Clear();
			foreach (XmlElement app in xml.DocumentElement.GetElementsByTagName("app"))
			{
				apps.Add(new CampaignAppInfo(app));
			}
		}

		protected override void Ready()
		{
			if (OnCampaignerReady != null)
			{
				OnCampaignerReady();
			}
		}
	}

	/// <summary>
	/// The full screen advert of a campaign app; a click on it is reported to the listeners.
	/// </summary>
	public static class FullScreenAdvert
	{
		public static event Action<CampaignAppInfo, EventArgs> OnAdClicked;
	}
}
