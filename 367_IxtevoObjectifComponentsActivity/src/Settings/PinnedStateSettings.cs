using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings
{
    /// <summary>
    /// Helper class to handle a collection of state setting
    /// </summary>
    public class PinnedStateSettings
    {
        /// <summary>
        /// Gets or sets the state settings
        /// </summary>
        public List<StateSetting> StateSettings { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public PinnedStateSettings()
        {
            // Starts with an empty list so a new instance serializes without a null collection.
            StateSettings = new List<StateSetting>();
        }

        /// <summary>
        /// Serializes the state settings
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // The serializer is created again on every call; the whole object graph is written as
            // XML text.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(PinnedStateSettings));
            StringWriter stringWriter = new StringWriter();
            xmlSerializer.Serialize(stringWriter, this);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Deserializes the given XML string to an instance of PinnedStateSettings
        /// </summary>
        /// <param name="serializedData"></param>
        /// <returns></returns>
        public static PinnedStateSettings Deserialize(string serializedData)
        {
            // Empty or whitespace input returns null instead of an empty settings object, so
            // callers must check for null.
            if (string.IsNullOrWhiteSpace(serializedData))
            {
                return null;
            }

            PinnedStateSettings retValue = null;

            // Any deserialization error is swallowed and null is returned, so callers cannot tell
            // malformed XML apart from missing data.
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(PinnedStateSettings));
                StringReader serializedDataReader = new StringReader(serializedData);
                retValue = (PinnedStateSettings)xmlSerializer.Deserialize(serializedDataReader);
            }
            catch (Exception)
            {

            }

            return retValue;
        }
    }

    /// <summary>
    /// Helper class to define a state which is pinned inside a BI grid
    /// </summary>
    [Serializable]
    public class StateSetting
    {
        /// <summary>
        /// Gets or sets the state Uuid
        /// </summary>
        public Guid StateUuid { get; set; }

        /// <summary>
        /// Gets or sets if the state is currently pinned
        /// </summary>
        public bool IsPinned { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public StateSetting()
        {
        }

        /// <summary>
        /// Full setting constructor
        /// </summary>
        /// <param name="stateUuid"></param>
        /// <param name="isPinned"></param>
        public StateSetting(Guid stateUuid, bool isPinned)
        {
            StateUuid = stateUuid;
            IsPinned = isPinned;
        }
    }
}
