using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Data contract for one kanban board pane of an activity. The namespace is part of the wire
    /// contract, so changing it breaks exchange with a peer that still uses the old one. The pane
    /// carries the activity's current state as an id, a name and an icon, plus the board's
    /// state-group columns, the requirements shown on it and the per-instance view settings.
    /// Requirements and StateGroups are marked as child collections and ViewSettings as a child
    /// view, so the view-data framework treats them as nested views of this pane.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class KanbanBoardPaneData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets ActivityName
        /// </summary>
        /// <value>The Activity Name</value>
        [DataMember]
        public string ActivityName { get; set; }

        /// <summary>
        /// Gets or sets ActivityUuid
        /// </summary>
        /// <value>The Activity Uuid</value>
        [DataMember]
        public Guid ActivityUuid { get; set; }

        /// <summary>
        /// Gets or sets Current State Icon
        /// </summary>
        /// <value>The Activity Current State Icon</value>
        [DataMember]
        public byte[] ActivityStateIcon { get; set; }

        /// <summary>
        /// Gets or sets Current State Name
        /// </summary>
        /// <value>The Activity Current State Name</value>
        [DataMember]
        public string ActivityStateName { get; set; }

        /// <summary>
        /// Gets or sets Current State Id
        /// </summary>
        /// <value>The Activity Current State Id</value>
        [DataMember]
        public EntityId ActivityStateId { get; set; }

        /// <summary>
        /// Gets the Requirements
        /// </summary>
        /// <value>The Requirements</value>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UserStoryBoardRealizeRequirementViewData> Requirements { get; set; }

        /// <summary>
        /// Gets nor sets Name
        /// </summary>
        /// <value>The name</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets KanbanBoardId
        /// </summary>
        /// <value>The KanbanBoardId</value>
        [DataMember]
        public EntityId KanbanBoardId { get; set; }

        /// <summary>
        /// Gets StereoTypeHierarchy
        /// </summary>
        /// <value>The StereoType Hierarchy</value>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets the StateGroups
        /// </summary>
        /// <value>The StateGroups</value>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<KanbanBoardPaneStateGroupViewData> StateGroups { get; set; }

        /// <summary>
        /// Gets or sets the child view KanabanBoardInstanceSettingViewData
        /// </summary>
        /// <value>The KanabanBoardInstanceSettingViewData</value>
        [DataMember]
        [ViewDataChildView]
        public KanabanBoardInstanceSettingViewData ViewSettings { get; set; }

        #endregion
    }
}
