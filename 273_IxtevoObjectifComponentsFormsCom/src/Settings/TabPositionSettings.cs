using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Settings
{
	/// <summary>
	/// Serialization and deserialization of FormsViewData TabPositionSettings.
	/// </summary>
	public class TabPositionSettings
	{
		/// <summary>
		/// Null when never set; deserialization fills it from the XML.
		/// </summary>
		public List<TabControlSetting> TabControls { get; set; }

		/// <summary>
		/// Parameterless constructor is needed to serialize and deserialize.
		/// </summary>
		public TabPositionSettings()
		{
		}

		public string Serialize()
		{
			// TabPositionSetting is passed as an extra known type so the serializer accepts it in
			// the nested lists.
			var serializer = new XmlSerializer(GetType(), new[] { typeof(TabPositionSetting) });
			var output = new StringWriter();
			serializer.Serialize(output, this);
			return output.ToString();
		}

		public static TabPositionSettings Deserialize(string serializedData)
		{
			// Empty or whitespace-only input yields null rather than an empty settings object.
			if (String.IsNullOrWhiteSpace(serializedData))
			{
				return null;
			}

			TabPositionSettings result = null;
			// Any malformed XML also yields null, so callers cannot tell bad data from no data and
			// must handle null either way.
			try
			{
				var deserializer = new XmlSerializer(typeof(TabPositionSettings));
				var textReader = new StringReader(serializedData);
				result = (TabPositionSettings)deserializer.Deserialize(textReader);
			}
			catch (Exception)
			{
				// no logging needed.
			}

			return result;
		}
	}

	/// <summary>
	/// Saving a tabControl's TabOrderHash with multiple positions of its TabPages.
	/// </summary>
	[Serializable]
	public class TabControlSetting
	{
		public string Name { get; set; }

		/// <summary>
		/// Stored hash of a tab control's tab order; the positions below belong to the order this
		/// hash was taken from.
		/// </summary>
		public long TabOrderHash { get; set; }

		public List<TabPositionSetting> TabPositions { get; set; }

		/// <summary>
		/// Parameterless constructor is needed to serialize and deserialize.
		/// </summary>
		public TabControlSetting()
		{
		}

		public TabControlSetting(string name, long tabOrderHash)
		{
			Name = name;
			TabOrderHash = tabOrderHash;
		}
	}

	/// <summary>
	/// Saving name, original position and current position of a formControlTabPage.
	/// </summary>
	[Serializable]
	public class TabPositionSetting
	{
		public string FormControlTabPageName { get; set; }

		/// <summary>
		/// Positions are long so they match the XML content; OriginalPosition is the designed index
		/// and CurrentPosition the user's choice.
		/// </summary>
		public long OriginalPosition { get; set; }

		public long CurrentPosition { get; set; }

		/// <summary>
		/// Parameterless constructor is needed to serialize and deserialize.
		/// </summary>
		public TabPositionSetting()
		{
		}

		public TabPositionSetting(string formControlTabPageName, long originalPosition, long currentPosition)
		{
			FormControlTabPageName = formControlTabPageName;
			OriginalPosition = originalPosition;
			CurrentPosition = currentPosition;
		}
	}
}
