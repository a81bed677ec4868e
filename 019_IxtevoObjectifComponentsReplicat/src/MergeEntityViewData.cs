#region [Using directives]

using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// MergeEntityViewData for merging in a three-way-merge.
    /// </summary>                              
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class MergeEntityViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// MergeReferences of the entity.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MergeReferenceViewData> MergeReferences { get; set; }

        /// <summary>
        /// MergeAttributes of the entity.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<MergeAttributeViewData> MergeAttributes { get; set; }

        /// <summary>
        /// Type of the entity.
        /// </summary>
        [DataMember]
        public string EntityType { get; set; }
        #endregion
    }
}
