using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for one ElementHistoryEntry entry
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementHistoryEntryViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the change number
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }

        /// <summary>
        /// Gets or sets the ElementHistoryEntry property used for list of ElementHistoryEntrys.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CoreComponent.CoreViewDatas.ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
    }
}
