using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings
{
	/// <summary>
	/// Persisting data on expanded elements
	/// </summary>
	[XmlRoot("GanttViewExpandedActivityHierachySettings")]
	public class GanttViewExpandedActivityHierachySettings
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public GanttViewExpandedActivityHierachySettings() =>
			this.RootActivities = new List<GanttViewExpandedActivitySettings>();

		/// <summary>
		/// Get or Set Root UUIDs
		/// </summary>
		[XmlElement("RootActivities")]
		public List<GanttViewExpandedActivitySettings> RootActivities { get; set; }

		/// <summary>
		/// Create a flat list of expanded activity ItemData by going through the tree
		/// </summary>
		public static List<GanttViewExpandedActivitySettings> GetHierarchyAsFlatList(string settingsAsXml)
		{
			// Null input is normalized to an empty string, so both null and empty input return an
			// empty list without parsing.
			var xml = !String.IsNullOrEmpty(settingsAsXml) ? settingsAsXml : string.Empty;

			var result = new List<GanttViewExpandedActivitySettings>();

			if (!string.IsNullOrEmpty(xml))
			{
				// Malformed XML is not caught here; the wrapped exception from FromXml reaches the
				// caller.
				result = FromXml(xml).GetHierarchyAsFlatList().ToList();
			}

			return result;
		}

		/// <summary>
		/// Create a flat list of expanded activity ItemData by going through the tree
		/// </summary>
		public IEnumerable<GanttViewExpandedActivitySettings> GetHierarchyAsFlatList()
		{
			var flatExpandedHierarchy = new List<GanttViewExpandedActivitySettings>();

			// The list is in depth-first preorder, with each parent placed directly before its
			// descendants. Collapsed nodes are included too, since IsExpanded is not checked.
			foreach (GanttViewExpandedActivitySettings rootActivity in RootActivities)
			{
				flatExpandedHierarchy.Add(rootActivity);
				// ChildActivity is not initialized by any constructor, so a node deserialized
				// without child elements could make this check throw.
				if (rootActivity.ChildActivity.Count > 0)
				{
					// Go through children
					GetHierarchyAsFlatList(rootActivity, ref flatExpandedHierarchy);
				}
			}
			return flatExpandedHierarchy;
		}

		/// <summary>
		/// Recursive helper to create a flat list of expanded activity ids by going through the tree
		/// </summary>
		private static void GetHierarchyAsFlatList(GanttViewExpandedActivitySettings activity, ref List<GanttViewExpandedActivitySettings> flatExpandedHierarchy)
		{
			foreach (var childItem in activity.ChildActivity)
			{
				flatExpandedHierarchy.Add(childItem);
				if (childItem.ChildActivity.Count > 0)
				{
					// Go through children
					GetHierarchyAsFlatList(childItem, ref flatExpandedHierarchy);
				}
			}
		}

		/// <summary>
		/// Serialize instance to XML
		/// </summary>
		public string ToXml()
		{			
			try
			{
				using (var writer = new StringWriter())
				{
					XmlSerializer serializer = new XmlSerializer(typeof(GanttViewExpandedActivityHierachySettings));
					serializer.Serialize(writer, this);
					return writer.ToString();
				}
			}
			catch (Exception e)
			{
				// The message key is passed as the exception text with the cause attached, for the
				// caller to translate.
				throw new Exception("_MESSAGE_|GanttView_Exception_ChartConfigurationSerializeFailed", e);
			}
		}

		/// <summary>
		/// Deserialize instance from XML
		/// </summary>
		public static GanttViewExpandedActivityHierachySettings FromXml(string xml)
		{
			try
			{
				using (var reader = new StringReader(xml))
				{
					// The serializer is built on every call; the XML root element has to be
					// GanttViewExpandedActivityHierachySettings, matching the XmlRoot attribute.
					return (GanttViewExpandedActivityHierachySettings)(new XmlSerializer(typeof(GanttViewExpandedActivityHierachySettings)).Deserialize(reader));
				}
			}
			catch (Exception e)
			{
				throw new Exception("_MESSAGE_|GanttView_Exception_ChartConfigurationDeserializeFailed", e);
			}
		}
	}

	/// <summary>
	/// Expanded state of an activity and its children
	/// </summary>
	public class GanttViewExpandedActivitySettings
	{

		/// <summary>
		/// Uuid of the activity
		/// </summary>
		[XmlElement("Uuid")]
		public string Uuid { get; set; }

		/// <summary>
		/// Is expanded
		/// </summary>
		[XmlElement("IsExpanded")]
		public bool IsExpanded { get; set; }

		/// <summary>
		/// Child settings
		/// </summary>
		[XmlElement("ChildActivity")]
		public List<GanttViewExpandedActivitySettings> ChildActivity { get; set; }
	}
}
