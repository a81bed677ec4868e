using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration
{

    /// <summary>
    /// Describes the context menu configuration.
    /// </summary>
    [XmlRoot("ContextMenuConfiguration")]
    [XmlInclude(typeof(ContextMenuGroup))]
    [XmlInclude(typeof(ContextMenuCommand))]
    [XmlInclude(typeof(UserDefinedViewModelCommand))]
    public class ContextMenuConfiguration
    {

        /// <summary>
        /// The ContextMenuFilterKind attribute.
        /// </summary>
        [XmlAttribute]
        public string ContextMenuFilterKind { get; set; }

        /// <summary>
        /// Collection of the ContextMenuGroup.
        /// </summary>
        [XmlArray("ContextMenuGroups")]
        [XmlArrayItem("ContextMenuGroup")]
        public List<ContextMenuGroup> ContextMenuGroups { get; set; }

        /// <summary>
        /// Collection of the ContextMenuCommand.
        /// </summary>
        [XmlArray("ContextMenuCommands")]
        [XmlArrayItem("ContextMenuCommand")]
        public List<ContextMenuCommand> ContextMenuCommands { get; set; }

        /// <summary>
        /// Collection of the UserDefinedViewModelCommand.
        /// </summary>
        [XmlArray("UserDefinedViewModelCommands")]
        [XmlArrayItem("UserDefinedViewModelCommand")]
        public List<ContextMenuCommand> UserDefinedViewModelCommands { get; set; }

        /// <summary>
        /// Serializes the ContextMenuConfiguration object to xml.
        /// </summary>
        /// <returns>The serialized ContextMenuConfiguration object.</returns>
        public string ToXml()
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    var serializer =
                        new XmlSerializer(typeof(ContextMenuConfiguration));
                    serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (System.Exception exc)
            {
                // Any failure is rethrown with a localization key message; the original exception
                // is kept as the inner exception.
                throw new System.Exception("_MESSAGE_|ContextMenuConfigurationLocalizations_Exceptions_SerializeFailed", exc);
            }
        }

        /// <summary>
        /// Deserializes the ContextMenuConfiguration object from xml.
        /// </summary>
        /// <param name="xml">The xml to deserialize.</param>
        /// <returns>The deserialized ContextMenuConfiguration object.</returns>
        public static ContextMenuConfiguration FromXml(string xml)
        {
            // Null or empty input returns null instead of throwing, so callers must handle a
            // missing configuration.
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    var serializer =
                        new XmlSerializer(typeof(ContextMenuConfiguration));
                    // The result is cast with "as", so a root of another type yields null rather
                    // than an exception.
                    return serializer.Deserialize(stringReader) as ContextMenuConfiguration;
                }
            }
            catch (System.Exception exc)
            {
                // Parse errors are wrapped with the deserialize localization key, with the cause
                // as the inner exception.
                throw new System.Exception("_MESSAGE_|ContextMenuConfigurationLocalizations_Exceptions_DeserializeFailed", exc);
            }
        }

    }

    /// <summary>
    /// Describes a context menu command.
    /// </summary>
    [XmlType("ContextMenuCommand")]
    public class ContextMenuCommand
    {

        /// <summary>
        /// The name of the ContextMenuCommand.
        /// Used as operationId in case of a regular command.
        /// Used as UserDefinedViewModelCommand Guid in case of a UserDefinedViewModelCommand.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// Describes a context menu group.
    /// </summary>
    [XmlType("ContextMenuGroup")]
    public class ContextMenuGroup
    {

        /// <summary>
        /// The name of the ContextMenuGroup.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

    }

    /// <summary>
    /// Describes a context menu UserDefinedViewModelCommand.
    /// </summary>
    [XmlType("UserDefinedViewModelCommand")]
    public class UserDefinedViewModelCommand
    {
        /// <summary>
        /// The Guid of the UserDefinedViewModelCommand.
        /// Will be mapped to the name property of a ContextMenuCommand object.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }
    }

}
