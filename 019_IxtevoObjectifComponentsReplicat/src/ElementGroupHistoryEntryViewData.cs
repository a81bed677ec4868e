#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The elementgroupHistoryEntry viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ElementGroupHistoryEntryViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the ElementHistoryEntry of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }
        #endregion
    }
}
