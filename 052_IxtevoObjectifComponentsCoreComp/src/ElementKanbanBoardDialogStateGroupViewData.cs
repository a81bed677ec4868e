/*
 * Describes one state group in the kanban board dialog: its name, the state names it covers, its
 * position, a target state id, a work-in-progress limit, tile size, associated project users and
 * groups, and a logged-in-user filter flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardDialogStateGroupViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        /// <summary>
        /// Null until assigned.
        /// </summary>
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
        /// ElementKanbanBoardPaneStateGroupViewData has the same members but shares no base with
        /// this type, so a change to one is not carried over to the other.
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
