#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The merge data, used during xmi-sxmi creation/export. 
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class MergeViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the entities of the merge data.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MergeEntitiesViewData> MergeEntities { get; set; }
        #endregion
    }
}
