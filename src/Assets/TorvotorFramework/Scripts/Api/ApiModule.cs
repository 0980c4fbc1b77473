/*
 * Base for back-end modules that each fetch one XML file as a coroutine. Load polls the download
 * against a time limit, then Read parses the XML through the subclass's Parse. Any failure is
 * logged and passed to OnError with a code; on success IsReady is set and the subclass's Ready is
 * called.
 */
using System;
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Torvotor.Api
{
	/// <summary>
	/// A part of the API that reads one XML document of the back-end and reports when it is ready or failed.
	/// </summary>
	public abstract class ApiModule
	{
		/// <summary>
		/// The time limit in seconds; it is compared with Time.time, which follows Unity's time
		/// scale.
		/// </summary>
		public const float TIME_OUT = 10f;

		public Action<Errors> OnError;

		public bool IsReady { get; private set; }

		protected abstract string FileName { get; }

		protected abstract void Parse(XmlDocument xml);

		protected abstract void Ready();

		public IEnumerator Load(string baseUrl)
		{
			using (WWW www = new WWW(baseUrl + FileName))
			{
				float start = Time.time;
				while (!www.isDone)
				{
					if (Time.time - start > TIME_OUT)
					{
						Error(Errors.TIME_OUT);
						yield break;
					}
					yield return null;
				}
				if (!string.IsNullOrEmpty(www.error))
				{
					Error(Errors.NOT_READY);
					yield break;
				}
				// A null result means parsing succeeded; otherwise the error code is reported and
				// the module stays not ready.
				Errors? error = Read(www.text);
				if (error.HasValue)
				{
					Error(error.Value);
					yield break;
				}
				// Set before Ready, so handlers called from Ready already see IsReady as true.
				IsReady = true;
				Ready();
			}
		}

		private Errors? Read(string text)
		{
			try
			{
				XmlDocument xml = new XmlDocument();
				xml.LoadXml(text);
				Parse(xml);
				return null;
			}
			catch (XmlException)
			{
				return Errors.XML_PARSE;
			}
			catch (NullReferenceException)
			{
				return Errors.XML_PARSE;
			}
			catch (Exception)
			{
				return Errors.UNKNOWN;
			}
		}

		private void Error(Errors code)
		{
			Debug.LogWarning("TorvotorApi " + FileName + ": " + code);
			if (OnError != null)
			{
				OnError(code);
			}
		}
	}
}
