using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Data exchanged by the kanban board dialog for one activity. It is keyed by ActivityId, an
    /// EntityId, while the pane identifies its activity by ActivityUuid. StateGroups holds the
    /// dialog variant of the columns, KanbanBoardDialogStateGroupViewData, not the pane variant.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class KanbanBoardDialogData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets ActivityName
        /// </summary>
        /// <value>The Activity Name</value>
        [DataMember]
        public string ActivityName { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        /// <value>The name</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets ActivityId
        /// </summary>
        /// <value>The Activity Id</value>
        [DataMember]
        public EntityId ActivityId { get; set; }

        /// <summary>
        /// Gets the StateGroups
        /// </summary>
        /// <value>The StateGroups</value>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<KanbanBoardDialogStateGroupViewData> StateGroups { get; set; }

        #endregion
    }
}
