/*
 * Reads a UTF-8 XML link file into a ProductlineLink by picking known child elements of the root
 * by local name. Only ServiceEndpointAddress is required. Any exception from loading or parsing is
 * logged, and the method then returns false with a null link.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
	public class LinkFileReader
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(LinkFileReader));

		public static bool TryReadProductlineLinkFile(FileInfo linkFileInfo, out ProductlineLink productlineLink)
		{
			try
			{
				productlineLink = null;

				// Lookups use the local name with FirstOrDefault, so namespaces are ignored and
				// only the first of several same-named elements counts.
				IEnumerable<XElement> plLinkNodeElements = GetLinkElements(linkFileInfo);

				XElement serverVersion = plLinkNodeElements.FirstOrDefault(element => element.Name.LocalName == "ServerVersion");
				XElement serviceEndpointAddress = plLinkNodeElements.FirstOrDefault(element => element.Name.LocalName == "ServiceEndpointAddress");
				XElement createdByUser = plLinkNodeElements.FirstOrDefault(element => element.Name.LocalName == "CreatedByUser");

				// Without an endpoint address the method returns false and logs nothing.
				if (serviceEndpointAddress == null)
				{
					return false;
				}

				// A missing ServerVersion becomes 0.0, and text that cannot be parsed makes
				// Version.Parse throw, so the whole read fails.
				productlineLink = new ProductlineLink
				{
					ServerVersion = serverVersion == null ? new Version(0, 0) : Version.Parse(serverVersion.Value),
					ServiceEndpointAddress = serviceEndpointAddress.Value
				};

				if (createdByUser != null)
				{
					productlineLink.CreatedByUser = createdByUser.Value;
				}

				XElement webServiceUrl = plLinkNodeElements.FirstOrDefault(element => element.Name.LocalName == "WebServiceUrl");
				if (webServiceUrl != null)
				{
					productlineLink.WebServiceUrl = webServiceUrl.Value;
				}

				XElement context = plLinkNodeElements.FirstOrDefault(element => element.Name.LocalName == "Context");
				if (context != null)
				{
					// Only the EntityId child is read here, so ContextName stays unset even when
					// the Context element has a Name attribute.
					productlineLink.Context = RiaFramework.RiaViewData.EntityId.FromXElement(context.Element("EntityId"));
				}

				XElement referencedElement = plLinkNodeElements.FirstOrDefault(element => element.Name.LocalName == "ReferencedElement");
				if (referencedElement != null)
				{
					productlineLink.ReferencedElement = RiaFramework.RiaViewData.EntityId.FromXElement(referencedElement.Element("EntityId"));
				}

				return true;
			}
			catch (Exception exception)
			{
				_logger.Error(exception.Message, exception);
				productlineLink = null;
				return false;
			}
		}

		private static IEnumerable<XElement> GetLinkElements(FileInfo linkFileInfo)
		{
			XElement xElement;
			using (var fileReader = new StreamReader(linkFileInfo.FullName, Encoding.UTF8))
			{
				xElement = XElement.Load(fileReader);
			}

			// Cast throws if the root has a child node that is not an element, such as a comment
			// or text, and the caller treats that as a failed read.
			return xElement.Nodes().Cast<XElement>();
		}
	}
}
