/*
 * Holds a list of command names, each paired with a stereo type or hierarchy id, and converts that
 * list to and from XML with XmlSerializer. ToXml and FromXml are static and work on the list type.
 * Both turn any serializer failure into an Exception carrying a "_MESSAGE_|" key, with the
 * original error kept as the inner exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
    /// <summary>
    /// One configured command. In XML the id is stored under the element name OriginalStereoTypeId,
    /// so renaming the property leaves stored data readable, but changing the XmlElement name does
    /// not.
    /// </summary>
    public class FunctionalScopeCommandConfiguration
    {
        #region Properties

        #region Navigational property

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [XmlElement("CommandName")]
        public string CommandName { get; set; }

        /// <summary>
        /// Gets or sets the id of stereo type or hierarchy stereo type.
        /// </summary>
        [XmlElement("OriginalStereoTypeId")]
        public string OriginalStereoTypeIdOrHierarchy { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// Returns the command name alone, so the id is not shown and a null CommandName gives
        /// null.
        /// </summary>
        public override string ToString()
        {
            return this.CommandName;
        }
    }

    [XmlRoot("FunctionalScopeCommandConfigurationList")]
    public class FunctionalScopeCommandConfigurationList
    {
        /// <summary>
        /// XmlElement on the list writes each item as its own CommandConfigurations element
        /// directly under the root, with no wrapping array element.
        /// </summary>
        [XmlElement("CommandConfigurations")]
        public List<FunctionalScopeCommandConfiguration> CommandConfigurations { get; set; }

        /// <summary>
        /// The list starts empty so callers can add items without a null check.
        /// </summary>
        public FunctionalScopeCommandConfigurationList()
        {
            this.CommandConfigurations = new List<FunctionalScopeCommandConfiguration>();
        }
        public static string ToXml(FunctionalScopeCommandConfigurationList stateGroups)
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    new XmlSerializer(typeof(FunctionalScopeCommandConfigurationList)).Serialize(stringWriter, stateGroups);
                    return stringWriter.ToString();
                }
            }
            catch (Exception serializeEx)
            {
                throw new Exception("_MESSAGE_|FunctionalScopeService_Exception_StereoTypeConfigurationSerializeFailed", serializeEx);
            }
        }

        /// <summary>
        /// Deserializes the specified XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns>The deserialized FunctionalScopeCommandConfigurationList.</returns>
        /// <exception cref="System.Exception"></exception>
        public static FunctionalScopeCommandConfigurationList FromXml(string xml)
        {
            // A null xml makes the StringReader constructor throw ArgumentNullException, which is
            // caught and wrapped the same way as malformed XML.
            try
            {
                using (StringReader stringReader = new StringReader(xml))
                {
                    return (FunctionalScopeCommandConfigurationList)new XmlSerializer(typeof(FunctionalScopeCommandConfigurationList)).Deserialize(stringReader);
                }
            }
            catch (Exception deserializeEx)
            {
                throw new Exception("_MESSAGE_|FunctionalScopeService_Exception_StereoTypeConfigurationDeserializeFailed", deserializeEx);
            }
        }
    }

}
