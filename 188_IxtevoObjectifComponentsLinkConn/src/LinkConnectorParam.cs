/*
 * Holds one set of link connector settings (a version, an install directory and two flags) and
 * converts it to and from a LinkConnectorParam XML element. Both directions return false instead
 * of throwing, and LinkConnectorParams calls them for each entry in its list.
 */
using System;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
	public class LinkConnectorParam
	{
		public LinkConnectorParam()
		{
		}

		public LinkConnectorParam(string version, string installDir, bool entered, bool blocked)
		{
			Version = version;
			InstallDir = installDir;
			Entered = entered;
			Blocked = blocked;
		}

		public string Version { get; set; }

		public string InstallDir { get; set; }

		public bool Entered { get; set; }

		public bool Blocked { get; set; }

		/// <summary>
		/// XElement writes the flags as "true" or "false", which Convert.ToBoolean reads back.
		/// </summary>
		public bool TryCreateXmlDocument(out XElement xElement)
		{
			try
			{
				xElement = new XElement("LinkConnectorParam",
						new XElement("Version", Version),
						new XElement("InstallDir", InstallDir),
						new XElement("Entered", Entered),
						new XElement("Blocked", Blocked));

				return true;
			}
			catch
			{
				xElement = null;
				return false;
			}
		}

		/// <summary>
		/// A missing child leaves the default value (a null string or a false flag) instead of
		/// failing. A null xElement or flag text that is not a boolean throws, and the method then
		/// returns false with a null result.
		/// </summary>
		public static bool TryReadXmlDocument(XElement xElement, out LinkConnectorParam linkConnectorParam)
		{
			try
			{
				linkConnectorParam = new LinkConnectorParam();

				XElement version = xElement.Element("Version");
				if (version != null)
				{
					linkConnectorParam.Version = version.Value;
				}

				XElement installDir = xElement.Element("InstallDir");
				if (installDir != null)
				{
					linkConnectorParam.InstallDir = installDir.Value;
				}

				XElement entered = xElement.Element("Entered");
				if (entered != null)
				{
					linkConnectorParam.Entered = Convert.ToBoolean(entered.Value);
				}

				XElement blocked = xElement.Element("Blocked");
				if (blocked != null)
				{
					linkConnectorParam.Blocked = Convert.ToBoolean(blocked.Value);
				}

				return true;
			}
			catch
			{
				linkConnectorParam = null;
				return false;
			}
		}
	}
}
