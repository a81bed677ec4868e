#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// MergeReferenceViewData for the mergeReferences of a mergeEntityViewData.
    /// </summary>                              
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class MergeReferenceViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the target entity.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public MergeEntityViewData ReferencedEntity { get; set; }

        /// <summary>
        /// Gets or sets the name of the reference.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
        #endregion
    }
}
