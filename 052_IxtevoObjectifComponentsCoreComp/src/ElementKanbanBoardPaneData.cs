/*
 * Holds a kanban board pane's content: its name, state groups, nested view settings, the elements
 * shown, the context element by name and id, and a flag for user property info.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardPaneData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        /// <summary>
        /// Uses ElementKanbanBoardPaneStateGroupViewData rather than the dialog's state group type,
        /// although both have the same members.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementKanbanBoardPaneStateGroupViewData> StateGroups { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementKanbanBoardInstanceSettingViewData ViewSettings { get; set; }

        [DataMember] public bool HasUserPropertyInfoSet { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementKanbanBoardPaneElementViewData> Elements { get; set; }

        [DataMember] public string ContextElementName { get; set; }

        [DataMember] public EntityId ContextElementId { get; set; }
    }
}
