using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings
{
    /// <summary>
    /// Represents a kanban board state group in which multiple states can be united.
    /// </summary>
    public class KanbanBoardStateGroup
    {
        /// <summary>
        /// Gets or sets the name of the kanban board state group.
        /// </summary>
        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the state UUIDs of the kanban board state group as string.
        /// </summary>
        [XmlElement("StateNames")]
        public List<string> StateNames { get; set; }

        /// <summary>
        /// Gets or sets the project group UUIDs of the kanban board state group as string.
        /// </summary>
        [XmlElement("ProjectGroupIds")]
        public List<string> ProjectGroupIds { get; set; }

        /// <summary>
        /// Gets or sets the log in names of the kanban board state group.
        /// </summary>
        [XmlElement("UserLogIns")]
        public List<string> UserLogIns { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates whether the kanban board state group filters activities in which the logged in user is assigned as resource.
        /// </summary>
        [XmlElement("HasLoggedInUserFilter")]
        public bool HasLoggedInUserFilter { get; set; }

        /// <summary>
        /// Gets or sets the position of the kanban board state group. Is used to determine the state group that must be queried at first if an activity could be assigned to multiple state groups. 
        /// The state group with the highest position number will be queried at first.
        /// </summary>
        [XmlElement("Position")]
        public long Position { get; set; }

        /// <summary>
        /// Gets or sets the max number of visible activities of the kanban board state group as work in progress (WiP) limit.
        /// </summary>
        [XmlElement("WorkInProgressLimit")]
        public long WorkInProgressLimit { get; set; }

        /// <summary>
        /// Gets or sets the value that indicates whether the kanban board state group has a defined WiP limit.
        /// </summary>
        [XmlElement("HasDefinedWiPLimit")]
        public bool HasDefinedWiPLimit { get; set; }

        /// <summary>
        /// Gets or sets the kanban board tile size.
        /// </summary>
        [XmlElement("KanbanBoardTileSize")]
        public KanbanBoardTileSize KanbanBoardTileSize { get; set; }

        /// <summary>
        /// EntityId of the state to set when dropping on this board state group
        /// </summary>
        [XmlIgnore]
        public EntityId TargetStateId { get; set; }

        /// <summary>
        /// Entityid of the kanban board on which to drop to.
        /// </summary>
        [XmlIgnore]
        public EntityId OwnerKanbanBoardId { get; set; }

        /// <summary>
        /// Format the list of state group data as XML.
        /// </summary>
        /// <param name="stateGroups">List of state group data.</param>
        /// <returns>XML formatted string.</returns>
        public static string ToXml(KanbanBoardStateGroupList stateGroups)
        {
            // Serialization errors are rethrown as a generic exception carrying a message key,
            // with the original exception kept as the inner exception.
            try
            {
                using (var writer = new StringWriter())
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(KanbanBoardStateGroupList));
                    serializer.Serialize(writer, stateGroups);
                    return writer.ToString();
                }
            }
            catch (Exception e)
            {
                // The message key names the dashboard service even though this class belongs to
                // the Kanban board.
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationSerializeFailed", e);
            }
        }

        /// <summary>
        /// Format the list of state groups from XML.
        /// </summary>
        /// <param name="xml">XML formatted state group list</param>
        /// <returns>List of state groups</returns>
        public static KanbanBoardStateGroupList FromXml(string xml)
        {
            try
            {
                using (var reader = new StringReader(xml))
                {
                    // A null string or XML with the wrong root makes this throw, and the error
                    // surfaces as the wrapped exception below. TargetStateId and
                    // OwnerKanbanBoardId are marked XmlIgnore, so they are never restored from
                    // XML.
                    return (KanbanBoardStateGroupList)(new XmlSerializer(typeof(KanbanBoardStateGroupList)).Deserialize(reader));
                }
            }
            catch (Exception e)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationDeserializeFailed", e);
            }
        }
    }

    /// <summary>
    /// A list of Kanban Board settings, reads it from a stored XML
    /// </summary>
    [XmlRoot("KanbanBoardStateGroupList")]
	public class KanbanBoardStateGroupList
	{
		/// <summary>
		/// constructor. required by serializer
		/// </summary>
		public KanbanBoardStateGroupList()
		{
			// The serializer requires a parameterless constructor; initializing the list here
			// means an empty XML list gives an empty collection rather than null.
			this.KanbanBoardStateGroups = new List<KanbanBoardStateGroup>();
		}

		/// <summary>
		/// List of state group data inside a state group list.
		/// </summary>
		[XmlElement("KanbanBoardStateGroup")]
		public List<KanbanBoardStateGroup> KanbanBoardStateGroups { get; set; }
	}
}
