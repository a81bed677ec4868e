/*
 * Wraps a file path and a list of LinkConnectorParam entries and converts them to and from a
 * LinkConnectorParams XML element whose children are FilePath and LinkConnectorParamsList. Each
 * entry is written and read by LinkConnectorParam's own methods, and both directions return false
 * instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
	public class LinkConnectorParams
	{
		#region  constructors

		public LinkConnectorParams()
		{
		}

		#endregion

		#region properties

		public string FilePath { get; set; }

		public List<LinkConnectorParam> LinkConnectorParamsList { get; set; }

		#endregion

		#region methods

		public bool TryCreateXmlDocument(out XElement xElement)
		{
			try
			{
				xElement = new XElement("LinkConnectorParams",
					new XElement("FilePath", FilePath));

				XElement linkConnectorParamsList = new XElement("LinkConnectorParamsList");
				// A null list throws here, so the whole method returns false.
				foreach (LinkConnectorParam linkConnectorParam in LinkConnectorParamsList)
				{
					// The entry's result is not checked, and a failed entry gives null, which
					// XElement.Add ignores.
					linkConnectorParam.TryCreateXmlDocument(out XElement linkConnectorParamXElement);
					linkConnectorParamsList.Add(linkConnectorParamXElement);
				}

				xElement.Add(linkConnectorParamsList);

				return true;
			}
			catch
			{
				xElement = null;
				return false;
			}
		}

		public static bool TryReadXmlDocument(XElement xElement, out LinkConnectorParams linkConnectorParams)
		{
			try
			{
				linkConnectorParams = new LinkConnectorParams
				{
					LinkConnectorParamsList = new List<LinkConnectorParam>()
				};

				List<XElement> xElements = new List<XElement>();
				XElement linkConnectorParamsListXElement = xElement.Element("LinkConnectorParamsList");
				// A missing list element counts as failure, while a missing FilePath is allowed.
				if (linkConnectorParamsListXElement == null)
				{
					linkConnectorParams = null;
					return false;
				}
				for (XNode node = linkConnectorParamsListXElement.FirstNode; node != null; node = node.NextNode)
				{
					// A comment or text node becomes null here, and the Name check below then
					// throws, so the whole read fails.
					xElements.Add(node as XElement);
				}

				XElement filePath = xElement.Element("FilePath");
				if (filePath != null)
				{
					linkConnectorParams.FilePath = filePath.Value;
				}

				var linkConnectorParamsList = xElements.Where(element => element.Name.LocalName == "LinkConnectorParam");
				foreach (XElement xel in linkConnectorParamsList)
				{
					// The result is not checked, so an entry that fails to read adds null to the
					// list.
					LinkConnectorParam.TryReadXmlDocument(xel, out LinkConnectorParam linkConnectorParam);
					linkConnectorParams.LinkConnectorParamsList.Add(linkConnectorParam);
				}

				return true;
			}
			catch
			{
				linkConnectorParams = null;
				return false;
			}
		}
		#endregion
	}
}
