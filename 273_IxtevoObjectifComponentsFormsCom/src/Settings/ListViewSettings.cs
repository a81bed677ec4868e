/*
 * Holds, for each named list view and query instance id, the original and current position and the
 * optional sort direction of its columns. It converts this to and from XML with XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Settings
{
	public class ListViewSettings
	{
		public List<ListViewSetting> ListViews { get; set; }

		/// <summary>
		/// Parameterless constructor is needed to serialize and deserialize.
		/// </summary>
		public ListViewSettings()
		{
		}

		public string Serialize()
		{
			// ListViewSetting is passed as an extra known type. The result is a UTF-16 XML string,
			// since StringWriter reports UTF-16 as its encoding.
			var serializer = new XmlSerializer(GetType(), new[] { typeof(ListViewSetting) });
			var output = new StringWriter();
			serializer.Serialize(output, this);
			return output.ToString();
		}

		public static ListViewSettings Deserialize(string serializedData)
		{
			// Null, empty or whitespace input returns null without creating a serializer.
			if (String.IsNullOrWhiteSpace(serializedData))
			{
				return null;
			}

			ListViewSettings result = null;
			// Any failure while deserializing, such as malformed XML, is swallowed and also
			// returns null. Callers cannot tell bad data from no data.
			try
			{
				var deserializer = new XmlSerializer(typeof(ListViewSettings));
				var textReader = new StringReader(serializedData);
				result = (ListViewSettings)deserializer.Deserialize(textReader);
			}
			catch (Exception)
			{
				// no logging needed.
			}

			return result;
		}
	}

	[Serializable]
	public class ListViewSetting
	{
		public string Name { get; set; }
		public string QueryInstanceId { get; set; }

		public List<ColumnSetting> Columns { get; set; }

		/// <summary>
		/// Parameterless constructor is needed to serialize and deserialize.
		/// </summary>
		public ListViewSetting()
		{
		}

		public ListViewSetting(string name, string queryInstanceId)
		{
			Name = name;
			QueryInstanceId = queryInstanceId;
		}
	}

	[Serializable]
	public class ColumnSetting
	{
		public enum ListSortDirection
		{
			Ascending,
			Descending
		}

		public string FullNavigationProperty { get; set; }
		public long OriginalPosition { get; set; }
		public long CurrentPosition { get; set; }

		/// <summary>
		/// Nullable, so a column can be stored without a sort direction.
		/// </summary>
		public ListSortDirection? SortDirection { get; set; }

		/// <summary>
		/// Parameterless constructor is needed to serialize and deserialize.
		/// </summary>
		public ColumnSetting()
		{
		}

		public ColumnSetting(string fullNavigationProperty, long originalPosition, long currentPosition, ListSortDirection? sortDirection)
		{
			FullNavigationProperty = fullNavigationProperty;
			OriginalPosition = originalPosition;
			CurrentPosition = currentPosition;
			SortDirection = sortDirection;
		}
	}
}
