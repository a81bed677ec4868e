/*
 * Describes one stereotype property offered in the kanban board dialog: its name, its localized
 * name and localization key, a depth, and flags for large text and user properties.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementKanbanBoardDialogStereoTypePropertyViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public bool IsLargeText { get; set; }

        [DataMember] public string LocalizedName { get; set; }
        [DataMember] public string LocalizationKey { get; set; }

        /// <summary>
        /// Depth is a long, and no range is checked here.
        /// </summary>
        [DataMember] public long Depth { get; set; }
        [DataMember] public bool IsUserProperty { get; set; }
    }
}
