using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// One state-group column as shown on the kanban board pane. It has the same members as
    /// KanbanBoardDialogStateGroupViewData but is a separate contract, so a member added to one
    /// must be added to the other by hand. WorkInProgressLimit only has meaning when
    /// HasDefinedWiPLimit is set.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class KanbanBoardPaneStateGroupViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        /// <value>The Name</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets StateNames
        /// </summary>
        /// <value>The StateNames</value>
        [DataMember]
        public List<string> StateNames { get; set; }

        /// <summary>
        /// Gets or sets the Position
        /// </summary>
        /// <value>The Position</value>
        [DataMember]
        public long Position { get; set; }

        /// <summary>
        /// Gets or sets TargetStateId
        /// </summary>
        /// <value>The StateId of the TargetState
        /// </value>
        [DataMember]
        public EntityId TargetStateId { get; set; }

        /// <summary>
        /// WorkInProgressLimit
        /// </summary>
        [DataMember]
        public long WorkInProgressLimit { get; set; }

        /// <summary>
        /// HasDefinedWipLimit
        /// </summary>
        [DataMember]
        public bool HasDefinedWiPLimit { get; set; }

        /// <summary>
        /// Gets/sets KanbanBoardTileSize
        /// </summary>
        [DataMember]
        public CoreComponent.CoreViewDatas.Enumerations.KanbanBoardTileSize KanbanBoardTileSize { get; set; }

        /// <summary>
        /// Gets/sets AssociatedProjectUsers
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CoreComponent.CoreViewDatas.StateGroupAssociatedProjectUserData> AssociatedProjectUsers { get; set; }

        /// <summary>
        /// Gets/sets AssociatedProjectGroups
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CoreComponent.CoreViewDatas.StateGroupAssociatedProjectGroupData> AssociatedProjectGroups { get; set; }

        /// <summary>
        /// Gest/sets HasLoggedInUserFilter
        /// </summary>
        [DataMember]
        public bool HasLoggedInUserFilter { get; set; }

        #endregion
    }
}
