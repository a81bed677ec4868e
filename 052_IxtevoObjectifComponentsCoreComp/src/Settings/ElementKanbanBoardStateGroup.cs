using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings
{
    /// <summary>
    /// One kanban board column. Only the members with XmlElement attributes are stored; the
    /// EntityId properties are marked XmlIgnore and are not saved.
    /// </summary>
    public class ElementKanbanBoardStateGroup
    {
        #region Properties

        #region Navigational property

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the state object names.
        /// </summary>
        [XmlElement("StateNames")]
        public List<string> StateNames { get; set; }

        /// <summary>
        /// The project group ids that were chosen to be visible in the artifact board tile.
        /// </summary>
        [XmlElement("ProjectGroupIds")]
        public List<string> ProjectGroupIds { get; set; }

        /// <summary>
        /// Gets or sets the loged in user names.
        /// </summary>
        [XmlElement("UserLogIns")]
        public List<string> UserLogIns { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [logged in user filter state].
        /// </summary>
        /// <value>
        /// <c>true</c> if [logged in user filter state]; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("HasLoggedInUserFilter")]
        public bool HasLoggedInUserFilter { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        [XmlElement("Position")]
        public long Position { get; set; }

        /// <summary>
        /// Gets or sets the work in progress limit.
        /// </summary>
        /// <value>
        /// The work in progress limit.
        /// </value>
        [XmlElement("WorkInProgressLimit")]
        public long WorkInProgressLimit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has defined wi p limit.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has defined wi p limit; otherwise, <c>false</c>.
        /// </value>
        [XmlElement("HasDefinedWiPLimit")]
        public bool HasDefinedWiPLimit { get; set; }

        /// <summary>
        /// Gets or sets the size of the kanban board tile.
        /// </summary>
        /// <value>
        /// The size of the kanban board tile.
        /// </value>
        [XmlElement("KanbanBoardTileSize")]
        public KanbanBoardTileSize KanbanBoardTileSize { get; set; }

        #endregion

        /// <summary>
        /// The target state id.
        /// </summary>
        // TargetStateId has to be an XmlIgnore-property,
        // because the EntityId could not be serialized.
        [XmlIgnore]
        public EntityId TargetStateId { get; set; }

        #region Database data

        /// <summary>
        /// Gets or sets the owner kanban board id.
        /// </summary>
        /// <value>
        /// The owner kanban board id.
        /// </value>
        [XmlIgnore]
        public EntityId OwnerKanbanBoardId { get; set; }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Serializes the specified stateGroups.
        /// </summary>
        /// <param name="stateGroups">The stateGroups.</param>
        /// <returns>The serialized ElementKanbanBoardStateGroup.</returns>
        /// <exception cref="System.Exception"></exception>
        public static string ToXml(ElementKanbanBoardStateGroupList stateGroups)
        {
            // The whole board is serialized through the list wrapper so the root element is
            // ElementKanbanBoardStateGroupList.
            try
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    new XmlSerializer(typeof(ElementKanbanBoardStateGroupList)).Serialize(stringWriter, stateGroups);
                    return stringWriter.ToString();
                }
            }
            catch (Exception serializeEx)
            {
                // The message keys say chart configuration, but they are the errors shown for
                // kanban state group failures; changing the keys affects what the client displays.
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationSerializeFailed", serializeEx);
            }
        }

        /// <summary>
        /// Deserializes the specified XML.
        /// </summary>
        /// <param name="xml">The XML.</param>
        /// <returns>The deserialized ElementKanbanBoardStateGroup.</returns>
        /// <exception cref="System.Exception"></exception>
        public static ElementKanbanBoardStateGroupList FromXml(string xml)
        {
            // This throws on malformed or null input instead of returning null, so callers must
            // catch the exception.
            try
            {
                using (StringReader stringReader = new StringReader(xml))
                {
                    return (ElementKanbanBoardStateGroupList)new XmlSerializer(typeof(ElementKanbanBoardStateGroupList)).Deserialize(stringReader);
                }
            }
            catch (Exception deserializeEx)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationDeserializeFailed", deserializeEx);
            }
        }
        #endregion 
    }
    /// <summary>
    /// An ElementKanbanBoardStateGroup list to make sure that the serializer is able to
    /// serialize and deserialize the list properly.
    /// </summary>
    [XmlRoot("ElementKanbanBoardStateGroupList")]
    public class ElementKanbanBoardStateGroupList
    {
        #region Construction
        /// <summary>
        /// Constructor.
        /// </summary>
        public ElementKanbanBoardStateGroupList()
        {
            // The list starts empty so a board with no groups is written as an empty root element,
            // not as a nil list.
            this.ElementKanbanBoardStateGroups = new List<ElementKanbanBoardStateGroup>();
        }
        #endregion

        #region properties
        /// <summary>
        /// A list of ElementKanbanBoardStateGroup.
        /// </summary>
        [XmlElement("ElementKanbanBoardStateGroup")]
        public List<ElementKanbanBoardStateGroup> ElementKanbanBoardStateGroups { get; set; }
        #endregion
    }

}
