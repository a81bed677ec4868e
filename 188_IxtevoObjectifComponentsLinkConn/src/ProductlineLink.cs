/*
 * Holds one link: the server version, the service endpoint, the web service URL, the context
 * entity and its name, an optional referenced element and its name, and the user who created it.
 * TryCreateXElement writes it as a ProductlineLink element whose child names match those
 * LinkFileReader looks up.
 */
using System;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
	public class ProductlineLink
	{
		#region properties

		public Version ServerVersion { get; set; }

		public string ServiceEndpointAddress { get; set; }

		public string WebServiceUrl { get; set; }

		public string ContextName { get; set; }

		public EntityId Context { get; set; }

		public string ReferencedElementName { get; set; }

		public EntityId ReferencedElement { get; set; }

		public string CreatedByUser { get; set; }
		#endregion

		#region methods

		public bool TryCreateXElement(out XElement xElement)
		{
			try
			{
				// XElement skips the null optional children, but a null ServerVersion, Context or
				// ContextName throws, and the method then returns false.
				xElement = new XElement("ProductlineLink",
					new XElement("ServerVersion", ServerVersion.ToString()),
					new XElement("ServiceEndpointAddress", ServiceEndpointAddress),
					new XElement("WebServiceUrl", WebServiceUrl),
					new XElement("Context", new XAttribute("Name", ContextName), Context.ToXmlElement()),
					ReferencedElement != null ? new XElement("ReferencedElement", new XAttribute("Name", ReferencedElementName), ReferencedElement.ToXmlElement()) : null,
					!string.IsNullOrEmpty(CreatedByUser) ? new XElement("CreatedByUser", CreatedByUser) : null);
				return true;
			}
			catch
			{
				xElement = null;
				return false;
			}

		}

		#endregion
	}
}
