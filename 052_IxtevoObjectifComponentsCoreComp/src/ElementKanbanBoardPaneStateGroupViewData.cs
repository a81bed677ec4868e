/*
 * Describes one state group of a kanban board pane, with the same members as the dialog's
 * ElementKanbanBoardDialogStateGroupViewData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardPaneStateGroupViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public List<string> StateNames { get; set; }

        [DataMember] public long Position { get; set; }

        [DataMember] public EntityId TargetStateId { get; set; }

        /// <summary>
        /// The limit and HasDefinedWiPLimit are separate members that default to 0 and false, and
        /// nothing here keeps them consistent.
        /// </summary>
        [DataMember] public long WorkInProgressLimit { get; set; }

        [DataMember] public bool HasDefinedWiPLimit { get; set; }

        [DataMember] public KanbanBoardTileSize KanbanBoardTileSize { get; set; }

        /// <summary>
        /// The two state group types share no base, so a member added to one must be added to the
        /// other by hand.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StateGroupAssociatedProjectUserData> AssociatedProjectUsers { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<StateGroupAssociatedProjectGroupData> AssociatedProjectGroups { get; set; }

        [DataMember] public bool HasLoggedInUserFilter { get; set; }
    }
}
