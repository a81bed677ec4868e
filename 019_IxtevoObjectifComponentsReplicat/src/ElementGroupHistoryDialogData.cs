#region [Using directives]

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The element group history dialog viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ElementGroupHistoryDialogData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the Name of the viewdata.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the history entries of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementGroupHistoryEntryViewData> HistoryEntries { get; set; }
        #endregion
    }
}
