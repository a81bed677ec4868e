using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
    /// <summary>
    /// Dto with the current custom settings
    /// </summary>
    public class TabControlSettings
    {
        /// <summary>
        /// Gets or sets the positions of the tabs.
        /// </summary>
        /// <value>
        /// The tab positions.
        /// </value>
        public List<TabPositionSetting> TabPositions { get; set; }

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        /// <returns>The serialized string.</returns>
        public string Serialize()
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            StringWriter stringWriter = new StringWriter();
            serializer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Deserializes the specified serialized data.
        /// </summary>
        /// <param name="serializedData">The serialized data.</param>
        /// <returns>The deserialized object.</returns>
        public static TabControlSettings Deserialize(string serializedData)
        {
            // Blank input gives null; malformed XML also gives null through the empty catch below.
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            TabControlSettings obj = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(TabControlSettings));
                StringReader stringReader = new StringReader(serializedData);
                obj = (TabControlSettings)serializer.Deserialize(stringReader);
            }
            catch (Exception)
            {
                // Do nothing here, because if it fails the null is returned
            }

            return obj;
        }
    }

    /// <summary>
    /// Dto with the info about one tab position setting.
    /// </summary>
    [Serializable]
    public class TabPositionSetting
    {
        /// <summary>
        /// Gets or sets the original position.
        /// The position of the tab at the moment of layout generation (declaration).
        /// </summary>
        public long OriginalPosition { get; set; }

        /// <summary>
        /// Gets or sets the current position.
        /// The current tab position.
        /// </summary>
        public long CurrentPosition { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabPositionSetting" /> class.
        /// </summary>
        public TabPositionSetting()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TabPositionSetting" /> class.
        /// </summary>
        public TabPositionSetting(long originalPosition, long currentPosition)
        {
            // The parameterless constructor above is still needed so XmlSerializer can build
            // entries while reading a list.
            this.OriginalPosition = originalPosition;
            this.CurrentPosition = currentPosition;
        }
    }
}
