using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration
{
	/// <summary>
	/// Class with helper methods for creating, joining and sorting xml documents
	/// </summary>
	public static class XmlConfigurationHelpers
	{
		private const string DEFAULT_GROUP_NAME = "Default";
		private const string DEFAULT_COMMAND_WEIGHT = "0";
		private const string DEFAULT_ALLOW_SUB_MENU = "true";
		private const string DEFAULT_CONFIG_VERISON = "1.0";
		/// <summary>
		/// Kept as a string because it is written straight into an XML attribute value.
		/// </summary>
		public const string DEFAULT_SEBMENU_MIN_ITEMS = "4";

		/// <summary>
		/// Creates a result xml with Groups
		/// </summary>
		/// <param name="targetNode"></param>
		/// <param name="rootNodeName"></param>
		/// <param name="groupsNodeName"></param>
		public static XmlDocument PrepareResultConfigGroups(out XmlNode targetNode,
																												string rootNodeName,
																												string groupsNodeName)
		{
			var resultConfig = new XmlDocument();
			var rootNode = resultConfig.CreateElement(rootNodeName);
			resultConfig.AppendChild(rootNode);
			var configVersionAttribute = resultConfig.CreateAttribute("ConfigVersion");
			rootNode.Attributes.Append(configVersionAttribute);
			rootNode.Attributes["ConfigVersion"].Value = DEFAULT_CONFIG_VERISON;
			targetNode = resultConfig.CreateElement(groupsNodeName);
			rootNode.AppendChild(targetNode);
			var defaultGroup = resultConfig.CreateElement("Group");
			targetNode.AppendChild(defaultGroup);
			var groupNameAttribute = resultConfig.CreateAttribute("Name");
			var groupWeightAttribute = resultConfig.CreateAttribute("Weight");
			var groupAllowSubMenu = resultConfig.CreateAttribute("AllowSubMenu");
			var groupSubMenuMinItems = resultConfig.CreateAttribute("SubMenuMinItems");
			defaultGroup.Attributes.Append(groupNameAttribute);
			defaultGroup.Attributes.Append(groupWeightAttribute);
			defaultGroup.Attributes.Append(groupAllowSubMenu);
			defaultGroup.Attributes.Append(groupSubMenuMinItems);
			defaultGroup.Attributes["Name"].Value = DEFAULT_GROUP_NAME;
			defaultGroup.Attributes["Weight"].Value = DEFAULT_COMMAND_WEIGHT;
			defaultGroup.Attributes["AllowSubMenu"].Value = DEFAULT_ALLOW_SUB_MENU;
			defaultGroup.Attributes["SubMenuMinItems"].Value = DEFAULT_SEBMENU_MIN_ITEMS;
			return resultConfig;
		}

		/// <summary>
		/// Joing 2 xml configurations commands / drag && drop 
		/// Sort them by weight
		/// </summary>
		/// <param name="sourceDocuments"></param>
		/// <param name="targetDocument"></param>
		/// <param name="rootNode"></param>
		/// <param name="commandNodeName"></param>
		internal static void JoinAndSortXmlConfigurations(IEnumerable<XmlDocument> sourceDocuments,																										XmlDocument targetDocument,																										XmlNode rootNode,																										string commandNodeName)
		{
			JoinAndSortXmlConfigurations(sourceDocuments, targetDocument, rootNode, commandNodeName, false);
		}

		/// <summary>
		/// Joins and sorts 2 context menu configurations using user assigned arguments
		/// </summary>
		/// <param name="sourceDocuments"></param>
		/// <param name="targetDocument"></param>
		/// <param name="rootNode"></param>
		/// <param name="commandNodeName"></param>
		/// <param name="deepCommandNodeImport"></param>
		internal static void JoinAndSortXmlConfigurations(IEnumerable<XmlDocument> sourceDocuments,
																											XmlDocument targetDocument,
																											XmlNode rootNode,
																											string commandNodeName,
																											bool deepCommandNodeImport)
		{
			JoinXmlConfigurations(sourceDocuments, targetDocument, rootNode, commandNodeName, deepCommandNodeImport);
			// Sorting runs after joining so imported groups and entries are ordered together,
			// recursively from the document element down.
			SortXml(targetDocument.DocumentElement, "Weight", XmlDataType.Number, Thread.CurrentThread.CurrentUICulture);
		}

		/// <summary>
		/// Joins xml configurations passing the user assigned arguments
		/// </summary>
		/// <param name="sourceDocuments"></param>
		/// <param name="targetDocument"></param>
		/// <param name="rootNode"></param>
		/// <param name="nodeType"></param>
		/// <param name="deepCommandNodeImport"></param>
		internal static void JoinXmlConfigurations(IEnumerable<XmlDocument> sourceDocuments,
																							 XmlDocument targetDocument,
																							 XmlNode rootNode,
																							 string nodeType,
																							 bool deepCommandNodeImport)
		{
			// Groups are merged first so that every command or handler below can find its parent
			// group by name.
			var groupNodes = new List<XmlNode>();
			foreach (var sourceDoc in sourceDocuments)
			{
				var sourceGroupNodes = sourceDoc.SelectNodes("//Group");
				if (sourceGroupNodes != null)
					groupNodes.AddRange(sourceGroupNodes.Cast<XmlNode>());
			}
			// Repeats passes until one pass places nothing; a group naming a parent group waits
			// until that parent exists. Example: B under A, A at root; pass 1 adds A (and B if A
			// was already there), pass 2 adds B. Groups whose parent never appears stay unplaced
			// and the loop ends.
			var loop = true;
			while (groupNodes.Count > 0 & loop)
			{
				loop = false;
				// Iterates backwards so RemoveAt does not shift the indices still to be visited.
				for (var i = groupNodes.Count - 1; i >= 0; --i)
				{
					var groupNode = groupNodes[i];
					var groupNodeAttribute = groupNode.Attributes["Group"];
					if (groupNodeAttribute != null)
					{
						var parentNode = targetDocument.SelectSingleNode(string.Format("//Group[@Name='{0}']", groupNodeAttribute.Value));
						if (parentNode != null)
						{
							XmlNode targetGroupNode;
							// Nested group; the first group seen with a given name wins and later
							// duplicates are ignored.
							EnsureNodeExists(targetDocument, parentNode, groupNode, "Group", "Name", false, out targetGroupNode);
							groupNodes.RemoveAt(i);
							loop = true;
						}
					}
					else
					{
						XmlNode targetGroupNode;
						EnsureNodeExists(targetDocument, rootNode, groupNode, "Group", "Name", false, out targetGroupNode);
						groupNodes.RemoveAt(i);
						loop = true;
					}
				}
			}

			foreach (var sourceDoc in sourceDocuments)
			{
				// Entries run after all groups exist; an entry whose Group attribute names no
				// merged group is dropped.
				var nodeTypes = sourceDoc.SelectNodes(string.Format("//{0}", nodeType));
				if (nodeTypes == null)
					continue;
				foreach (XmlNode xmlNode in nodeTypes)
				{
					// Every entry must carry a Group attribute, or this throws a
					// NullReferenceException.
					var parentNode = targetDocument.SelectSingleNode(string.Format("//Group[@Name='{0}']", xmlNode.Attributes["Group"].Value));
					if (parentNode != null)
					{
						if (nodeType == "DiagramHandler")
						{
							var diagramType = xmlNode.Attributes["ContextType"].Value;
							// Diagram handlers are identified by Name plus ContextType, so the
							// same name may appear once per diagram type.
							EnsureDiagramHandlerExists(targetDocument, parentNode, xmlNode, nodeType, "Name", "ContextType", diagramType);
						}
						else
						{
							XmlNode targetCommandNode;
							EnsureNodeExists(targetDocument, parentNode, xmlNode, nodeType, "Name", deepCommandNodeImport, out targetCommandNode);
						}
					}
				}
			}
		}


		/// <summary>
		/// Imports a node from a foreign document and appends it as a child node to parent node.
		/// </summary>
		/// <param name="parentDocument"></param>
		/// <param name="parentNode"></param>
		/// <param name="nodeToImport"></param>
		public static void ImportAndAppendNodeToParentNode(XmlDocument parentDocument, XmlNode parentNode, XmlNode nodeToImport)
		{
			// Shallow import: only the element and its attributes are copied, not child nodes.
			var childNode = parentDocument.ImportNode(nodeToImport, false);
			parentNode.AppendChild(childNode);
		}

		/// <summary>
		/// Ensures if a particular node exists in a document by node name and identifirer,
		/// </summary>
		/// <param name="targetDocument"></param>
		/// <param name="parentNode"></param>
		/// <param name="nodeToEnsure"></param>
		/// <param name="elementType"></param>
		/// <param name="identifierName"></param>
		/// <param name="xmlNode"></param>
		public static void EnsureNodeExists(XmlDocument targetDocument, XmlNode parentNode, XmlNode nodeToEnsure, string elementType, string identifierName, out XmlNode xmlNode)
		{
			EnsureNodeExists(targetDocument, parentNode, nodeToEnsure, elementType, identifierName, false, out xmlNode);
		}

		/// <summary>
		/// Ensures if a particular node exists in a document by node name and identifirer,
		/// </summary>
		/// <param name="targetDocument"></param>
		/// <param name="parentNode"></param>
		/// <param name="nodeToEnsure"></param>
		/// <param name="elementType"></param>
		/// <param name="identifierName"></param>
		/// <param name="deepNodeImport"></param>
		/// <param name="xmlNode"></param>
		public static void EnsureNodeExists(XmlDocument targetDocument,
											XmlNode parentNode,
											XmlNode nodeToEnsure,
											string elementType,
											string identifierName,
											bool deepNodeImport,
											out XmlNode xmlNode)
		{
			// The lookup is document-wide, not limited to parentNode, so a name already present
			// anywhere blocks a second copy. The identifier attribute is required; a missing one
			// throws.
			var nodeIdentifier = nodeToEnsure.Attributes[identifierName].Value;
			xmlNode = targetDocument.SelectSingleNode(string.Format("//{0}[@{1}='{2}']", elementType, identifierName, nodeIdentifier));
			if (xmlNode == null)
			{
				// Shallow import unless deepNodeImport is set, so child elements of the source are
				// dropped by default.
				var childNode = targetDocument.ImportNode(nodeToEnsure, deepNodeImport);
				parentNode.AppendChild(childNode);
				// Re-selected so the out value is the node actually held in the target document.
				xmlNode = targetDocument.SelectSingleNode(string.Format("//{0}[@{1}='{2}']", elementType, identifierName, nodeIdentifier));
			}
		}

		/// <summary>
		/// Ensures if particular diagraxm handler exists 
		/// </summary>
		/// <param name="targetDocument"></param>
		/// <param name="parentNode"></param>
		/// <param name="nodeToEnsure"></param>
		/// <param name="elementType"></param>
		/// <param name="identifierName"></param>
		/// <param name="requiredAttribute"></param>
		/// <param name="diagramType"></param>
		public static void EnsureDiagramHandlerExists(XmlDocument targetDocument,
			                                            XmlNode parentNode,
			                                            XmlNode nodeToEnsure,
			                                            string elementType,
			                                            string identifierName,
			                                            string requiredAttribute,
			                                            string diagramType)
		{
			var nodeIdentifier = nodeToEnsure.Attributes[identifierName].Value;
			// An existing handler with the same name and either the exact ContextType or the
			// wildcard "*" counts as present; a wildcard entry therefore suppresses every
			// type-specific handler of that name.
			var existingNode = targetDocument.SelectSingleNode(string.Format("//{0}[@{1}='{2}' and @{3}='{4}']",
				elementType,
				identifierName,
				nodeIdentifier,
				requiredAttribute,
				diagramType)) ?? targetDocument.SelectSingleNode(string.Format("//{0}[@{1}='{2}' and @{3}='*']",
				elementType,
				identifierName,
				nodeIdentifier,
				requiredAttribute));

			if (existingNode == null)
			{
				var childNode = targetDocument.ImportNode(nodeToEnsure, false);
				parentNode.AppendChild(childNode);
			}
		}

		/// <summary>
		/// Creates and attaches a node from prototype
		/// </summary>
		/// <param name="targetDocument"></param>
		/// <param name="parentNode"></param>
		/// <param name="elementType"></param>
		/// <param name="identifierName"></param>
		/// <param name="nodeIdentifier"></param>
		/// <param name="xmlNode"></param>
		public static void CreateNodeFromPrototype(XmlDocument targetDocument,
			                                       	 XmlNode parentNode,
			                                       	 string elementType,
			                                       	 string identifierName,
			                                       	 string nodeIdentifier,
			                                       	 out XmlNode xmlNode)
		{
			xmlNode = targetDocument.SelectSingleNode(string.Format("//{0}[@{1}='{2}']",
		                                              											elementType,
		                                              											identifierName,
		                                              											nodeIdentifier));

			// Only groups are created; for any other elementType a missing node leaves xmlNode
			// null.
			if(xmlNode == null && elementType == "Group")
			{
				// The new group copies the attributes of the "Default" group (Weight,
				// AllowSubMenu, SubMenuMinItems) and then takes the requested name, so a "Default"
				// group must exist in the target document.
				var prototypeNode = targetDocument.SelectSingleNode(string.Format("//{0}[@{1}='{2}']",
																												          elementType,
																												          identifierName,
																												          DEFAULT_GROUP_NAME));
				var childNode = targetDocument.ImportNode(prototypeNode, false);
				childNode.Attributes[identifierName].Value = nodeIdentifier;
				parentNode.AppendChild(childNode);
				xmlNode = targetDocument.SelectSingleNode(string.Format("//{0}[@{1}='{2}']",
																												elementType,
																												identifierName,
																												nodeIdentifier));
			}
		}

		/// <summary>
		/// Creates a context menu command into a group
		/// </summary>
		public static void CreateContextCommandInGroup(IViewModelCommand viewModelCommand, XmlDocument resultConfig, string commandName, XmlNode group)
		{
			// New commands always go into the given group node, while their Group attribute names
			// "Default" and their Weight is "0".
			var contextMenuCommand = resultConfig.CreateElement("ContextMenuCommand");

			var commandNameAttribute = resultConfig.CreateAttribute("Name");
			var commandGroupAttribute = resultConfig.CreateAttribute("Group");
			var commandWeightAttribute = resultConfig.CreateAttribute("Weight");

			contextMenuCommand.Attributes.Append(commandNameAttribute);
			contextMenuCommand.Attributes.Append(commandGroupAttribute);
			contextMenuCommand.Attributes.Append(commandWeightAttribute);

			contextMenuCommand.Attributes["Name"].Value = commandName;
			contextMenuCommand.Attributes["Weight"].Value = DEFAULT_COMMAND_WEIGHT;
			contextMenuCommand.Attributes["Group"].Value = DEFAULT_GROUP_NAME;

			// Generic commands also record an EntityId, taken from the hash of their context
			// entity ignoring version.
			var genericViewModelCommand = viewModelCommand as IGenericViewModelCommand;
			if(genericViewModelCommand != null)
			{
				var commandEntityIdAttribute = resultConfig.CreateAttribute("EntityId");
				contextMenuCommand.Attributes.Append(commandEntityIdAttribute);
				contextMenuCommand.Attributes["EntityId"].Value = ((GenericViewModelCommand)viewModelCommand).DevianceContextEntityId.GetHashCodeIgnoreVersion().ToString();
			}

			group.AppendChild(contextMenuCommand);
		}

		/// <summary>
		/// Creates a diagram handler node in group
		/// </summary>
		/// <param name="resultConfig"></param>
		/// <param name="handlerName"></param>
		/// <param name="defaultGroup"></param>
		/// <param name="diagramType"></param>
		public static void CreateDiagramHandlerInGroup(XmlDocument resultConfig, string handlerName, XmlNode defaultGroup, string diagramType)
		{
			var contextMenuCommand = resultConfig.CreateElement("DiagramHandler");

			var commandNameAttribute = resultConfig.CreateAttribute("Name");
			var commandGroupAttribute = resultConfig.CreateAttribute("Group");
			var commandWeightAttribute = resultConfig.CreateAttribute("Weight");
			var commandContextAttribute = resultConfig.CreateAttribute("ContextType");

			contextMenuCommand.Attributes.Append(commandNameAttribute);
			contextMenuCommand.Attributes.Append(commandGroupAttribute);
			contextMenuCommand.Attributes.Append(commandWeightAttribute);
			contextMenuCommand.Attributes.Append(commandContextAttribute);

			contextMenuCommand.Attributes["Name"].Value = handlerName;
			contextMenuCommand.Attributes["Weight"].Value = DEFAULT_COMMAND_WEIGHT;
			contextMenuCommand.Attributes["Group"].Value = DEFAULT_GROUP_NAME;
			contextMenuCommand.Attributes["ContextType"].Value = diagramType;

			defaultGroup.AppendChild(contextMenuCommand);
		}

		/// <summary>
		/// Sorts declared node
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="attributeName"></param>
		/// <param name="xmlDataType"></param>
		/// <param name="culture"></param>
		public static void SortXml(XmlNode xmlNode, string attributeName, XmlDataType xmlDataType, CultureInfo culture)
		{
			// Parent's children are sorted before recursing, so every level ends up ordered.
			SortElements(xmlNode, attributeName, xmlDataType, culture);

			foreach (XmlNode childNode in xmlNode.ChildNodes)
				SortXml(childNode, attributeName, xmlDataType, culture);
		}

		#region Private methods
		/// <summary>
		/// Performs node sort and then appends them to parent node
		/// </summary>
		/// <param name="xmlNode"></param>
		/// <param name="attributeName"></param>
		/// <param name="xmlDataType"></param>
		/// <param name="culture"></param>
		private static void SortElements(XmlNode xmlNode, string attributeName, XmlDataType xmlDataType, CultureInfo culture)
		{
			// Fewer than two children need no reordering.
			if (xmlNode == null || xmlNode.ChildNodes.Count < 2)
				return;

			// The children are copied into a list first because clearing InnerXml below empties
			// the live ChildNodes collection.
			var childNodes = xmlNode.ChildNodes.OfType<XmlNode>().ToList();
			// Nodes lacking the attribute sort as 0 or as the empty string; a non-integer numeric
			// value throws FormatException. OrderBy is stable, so equal weights keep document
			// order.
			var sorted = xmlDataType == XmlDataType.Number
				? childNodes.OrderBy(n => (n.Attributes[attributeName] != null) ? (int.Parse(n.Attributes[attributeName].Value)) : 0, new CompareIntegers())
				: childNodes.OrderBy(n => (n.Attributes[attributeName] != null) ? n.Attributes[attributeName].Value : string.Empty, new CompareStrings(culture));

			// Detaches all children; the saved nodes are then re-appended in sorted order.
			xmlNode.InnerXml = "";
			foreach (var node in sorted)
				xmlNode.AppendChild(node);
		}
		#endregion


		/// <summary>
		/// Makes a copy of all context menu commands from a document
		/// </summary>
		/// <param name="contextMenuConfig"></param>
		/// <returns></returns>
		public static IDictionary<string, ContextMenuConfigurationCommandNode> GetCommandNodes(this XmlDocument contextMenuConfig)
		{
			var commandNameToCommandNode = new Dictionary<string, ContextMenuConfigurationCommandNode>();
			var commandNodes = contextMenuConfig.GetElementsByTagName("ContextMenuCommand");
			if (commandNodes == null)	
				return commandNameToCommandNode;

			// When names repeat, the first node in document order is kept and later ones are
			// skipped.
			foreach (var xmlNode in commandNodes.OfType<XmlNode>())
			{
				var commandNode = new ContextMenuConfigurationCommandNode(xmlNode);
				ContextMenuConfigurationCommandNode tmpCommandNode;
				if(!commandNameToCommandNode.TryGetValue(commandNode.Name, out tmpCommandNode))
					commandNameToCommandNode.Add(commandNode.Name, commandNode);
			}

			return commandNameToCommandNode;
		}

		/// <summary>
		/// Makes a copy of all group nodes from a given document
		/// </summary>
		/// <param name="contextMenuConfig"></param>
		/// <returns></returns>
		public static IDictionary<string, ContextMenuConfigurationGroupNode> GetGroupNodes(this XmlDocument contextMenuConfig)
		{
			var groupNameToCommandNode = new Dictionary<string, ContextMenuConfigurationGroupNode>();
			var groupNodes = contextMenuConfig.GetElementsByTagName("Group");
			if (groupNodes == null)
				return groupNameToCommandNode;

			// When group names repeat, the first in document order is kept.
			foreach (var xmlNode in groupNodes.OfType<XmlNode>())
			{
				var groupNode = new ContextMenuConfigurationGroupNode(xmlNode);
				ContextMenuConfigurationGroupNode tmpGroupNode;
				if (!groupNameToCommandNode.TryGetValue(groupNode.Name, out tmpGroupNode))
					groupNameToCommandNode.Add(groupNode.Name, groupNode);
			}

			return groupNameToCommandNode;
		}

		/// <summary>
		/// Gets command node from a given document
		/// </summary>
		/// <param name="contextMenuConfig"></param>
		/// <param name="commandName"></param>
		/// <returns></returns>
		public static ContextMenuConfigurationCommandNode GetCommandNode(XmlDocument contextMenuConfig, string commandName)
		{
			// The name goes into the XPath unescaped; a name containing a single quote makes the
			// expression invalid.
			var xmlNode = contextMenuConfig.SelectSingleNode(string.Format("//ContextMenuCommand[@Name='{0}']", commandName));
			if (xmlNode == null)
				return null;

			return new ContextMenuConfigurationCommandNode(xmlNode);
		}

		/// <summary>
		/// Gets group node from a given document
		/// </summary>
		/// <param name="contextMenuConfig"></param>
		/// <param name="groupName"></param>
		/// <returns></returns>
		public static ContextMenuConfigurationGroupNode GetGroupNode(XmlDocument contextMenuConfig, string groupName)
		{
			var xmlNode = contextMenuConfig.SelectSingleNode(string.Format("//Group[@Name='{0}']", groupName));
			if (xmlNode == null)
				return null;

			return new ContextMenuConfigurationGroupNode(xmlNode);
		}

		/// <summary>
		/// Uses a node names to node dictionary to find command node by a given command name.
		/// </summary>
		/// <param name="commandName"></param>
		/// <param name="groupNameToGroupNode"></param>
		/// <returns></returns>
		public static ContextMenuConfigurationCommandNode GetCommandNode(this string commandName, IDictionary<string, ContextMenuConfigurationCommandNode> groupNameToGroupNode)
		{
			ContextMenuConfigurationCommandNode commandNode;
			// Returns null for a blank name, a null dictionary or an unknown name rather than
			// throwing.
			if (string.IsNullOrWhiteSpace(commandName) || groupNameToGroupNode == null || !groupNameToGroupNode.TryGetValue(commandName, out commandNode))
				return null;
			return commandNode;
		}

		/// <summary>
		/// Uses group nodes to node dictionary to find group node by a given group name.
		/// </summary>
		/// <param name="groupName"></param>
		/// <param name="groupNameToGroupNode"></param>
		/// <returns></returns>
		public static ContextMenuConfigurationGroupNode GetGroupNode(this string groupName, IDictionary<string, ContextMenuConfigurationGroupNode> groupNameToGroupNode)
		{
			ContextMenuConfigurationGroupNode groupNode;
			if (string.IsNullOrWhiteSpace(groupName) || groupNameToGroupNode == null || !groupNameToGroupNode.TryGetValue(groupName, out groupNode))
				return null;
			return groupNode;
		}
	}

	internal class CompareStrings : IComparer<string>
	{
		private readonly CultureInfo _culture;

		internal CompareStrings(CultureInfo culture)
		{
			_culture = culture;
		}

		public int Compare(string s1, string s2)
		{
			// Case-sensitive comparison using the culture supplied to SortXml.
			return string.Compare(s1, s2, false, _culture);
		}
	}

	internal class CompareIntegers: IComparer<int>
	{
		public int Compare(int i1, int i2)
		{
			// Subtraction gives the sign of the comparison only while the difference fits in an
			// int; weights far apart, such as int.MaxValue and -1, overflow and reverse the order.
			return (i1 - i2);
		}
	}
}
