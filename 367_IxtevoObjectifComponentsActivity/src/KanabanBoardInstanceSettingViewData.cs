using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Per-instance settings of a kanban board view, tied to the view by ViewUuid held as a string.
    /// The requirement sorting is sent twice, as the raw long SortingKind and as SortingKindAsEnum,
    /// and nothing here keeps the two in step.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class KanabanBoardInstanceSettingViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets the ViewUuid of this instance
        /// </summary>
        [DataMember]
        public string ViewUuid { get; set; }

        /// <summary>
        /// Gets or sets the information on whether only requirements should be shown that is associated with the scrummaster
        /// </summary>
        [DataMember]
        public bool OnlyShowAssociatedRequirements { get; set; }

        /// <summary>
        /// Gets/sets the sorting fo the requirements in this instance
        /// </summary>
        [DataMember]
        public long SortingKind { get; set; }

        /// <summary>
        /// Gets/sets the sorting of the requirements as enum value
        /// </summary>
        [DataMember]
        public Enums.KanbanBoardRequirementsSortingKind SortingKindAsEnum { get; set; }

        #endregion
    }
}
