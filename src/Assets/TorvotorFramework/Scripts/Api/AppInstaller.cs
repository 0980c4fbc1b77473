/*
 * Reads apps.xml into a dictionary of app infos keyed by package name and raises OnInstallerReady
 * once the base module's load succeeds. Instance is the Installer held by TorvotorApi.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Torvotor.Api.Installer
{
	public class InstallerAppInfo : AppInfo
	{
		public InstallerAppInfo(XmlElement app) : base(app)
		{
		}
	}

	/// <summary>
	/// Torvotor's other apps (to install), by package name.
	/// </summary>
	public class AppInstaller : ApiModule
	{
		public Action OnInstallerReady;

		private Dictionary<string, InstallerAppInfo> apps = new Dictionary<string, InstallerAppInfo>();

		public static AppInstaller Instance
		{
			get { return TorvotorApi.Instance.Installer; }
		}

		public Dictionary<string, InstallerAppInfo> Apps
		{
			get { return apps; }
		}

		protected override string FileName
		{
			get { return "apps.xml"; }
		}

		protected override void Parse(XmlDocument xml)
		{
			Dictionary<string, InstallerAppInfo> read = new Dictionary<string, InstallerAppInfo>();
			// GetElementsByTagName also finds app elements nested deeper under the root.
			foreach (XmlElement app in xml.DocumentElement.GetElementsByTagName("app"))
			{
				InstallerAppInfo info = new InstallerAppInfo(app);
				// When two apps share a package name, the later element replaces the earlier.
				read[info.PackageName] = info;
			}
			// Replaces the map only after every element is read, so an exception during parsing
			// leaves the previous apps in place.
			apps = read;
		}

		protected override void Ready()
		{
			if (OnInstallerReady != null)
			{
				OnInstallerReady();
			}
		}
	}
}
