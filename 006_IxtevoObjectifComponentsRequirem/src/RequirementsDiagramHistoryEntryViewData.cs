using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for one ElementHistoryEntry entry
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementsDiagramHistoryEntryViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the ElementHistoryEntryView property
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
