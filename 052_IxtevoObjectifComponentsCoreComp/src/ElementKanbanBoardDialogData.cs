/*
 * Carries a kanban board dialog's data: the board name, the context element by name and id,
 * property names used for tiles, the stereotype properties on offer, the state groups, and the
 * element stereotype with a hierarchy flag.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardDialogData : RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// These tile property names are plain strings, and nothing here checks them against
        /// StereoTypeProperties.
        /// </summary>
        [DataMember] public string TileShortInfoPropertyName { get; set; }

        [DataMember] public string TileToolTipPropertyName { get; set; }

        [DataMember] public string TileUsersPropertyName { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public string ContextElementName { get; set; }

        [DataMember] public EntityId ContextElementId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementKanbanBoardDialogStereoTypePropertyViewData> StereoTypeProperties { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementKanbanBoardDialogStateGroupViewData> StateGroups { get; set; }

        /// <summary>
        /// The stereotype id is a plain string here, while ContextElementId is an EntityId.
        /// </summary>
        [DataMember] public string ElementStereoTypeId { get; set; }
        [DataMember] public string ElementStereoTypeName { get; set; }

        [DataMember] public bool IsHierarchical { get; set; }
    }
}
