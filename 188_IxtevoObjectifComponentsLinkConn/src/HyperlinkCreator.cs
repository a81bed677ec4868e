/*
 * Builds a bootloader hyperlink from a ProductlineLink by adding its endpoint address and context
 * entity fields as query parameters, plus the referenced-element fields and escaped user when a
 * referenced element is set. It returns false with a null URL when no web service URL is set or
 * when any step throws.
 */
using System;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
	public static class HyperlinkCreator
	{
		public static bool TryCreateHyperlink(ProductlineLink productlineLink, out string webServiceUrl)
		{
			try
			{
				webServiceUrl = null;

				if (!string.IsNullOrEmpty(productlineLink.WebServiceUrl))
				{
					// The slash is added to the link's own WebServiceUrl, so the caller's object
					// keeps the change.
					if (!productlineLink.WebServiceUrl.Trim().EndsWith("/"))
					{
						productlineLink.WebServiceUrl += "/";
					}

					// A null Context throws here and is caught below, so the method returns false.
					webServiceUrl = productlineLink.WebServiceUrl + "Bootloader/Load?serviceEndpointAddress="
						+ productlineLink.ServiceEndpointAddress + "&contextType=" + productlineLink.Context.EntityTypeId + "&contextSuperType="
						+ productlineLink.Context.EntitySuperTypeId + "&contextId=" + productlineLink.Context.Id + "&contextVersion=" + productlineLink.Context.Version;

					if (productlineLink.ReferencedElement != null)
					{
						webServiceUrl += "&referencedElementType=" + productlineLink.ReferencedElement.EntityTypeId + "&referencedElementSuperType="
							+ productlineLink.ReferencedElement.EntitySuperTypeId + "&referencedElementId=" + productlineLink.ReferencedElement.Id
							+ "&referencedElementVersion=" + productlineLink.ReferencedElement.Version
							+ "&createdByUser=" + Uri.EscapeDataString(productlineLink.CreatedByUser);
					}

					return true;
				}

				return false;
			}
			catch (Exception)
			{
				webServiceUrl = null;
				return false;
			}
		}

	}
}
