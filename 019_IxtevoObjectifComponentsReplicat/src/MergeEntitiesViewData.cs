#region [Using directives]

using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The mergeentity viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class MergeEntitiesViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the sourceEntity.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public MergeEntityViewData SourceEntity { get; set; }

        /// <summary>
        /// Gets or sets the targetEntity.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public MergeEntityViewData TargetEntity { get; set; }

        /// <summary>
        /// Gets or sets the mergeKind.
        /// </summary>
        [DataMember]
        public MergeKind MergeKind { get; set; }

        /// <summary>
        /// Gets or sets the UUID of the internal data for the merge info.
        /// </summary>
        [DataMember]
        public Guid MergeInfoUuid { get; set; }
        #endregion
    }
}
