#region [Using directives]

using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// A viewdata containing information about a replicationpoint. Also used during xmi/sxmi export and import.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ReplicationPointViewData: ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the short id of the replicationpoint.
        /// </summary>
        [DataMember]
        public long ReplicationPointId { get; set; }

        /// <summary>
        /// Gets or sets the date and time, the replicationpoint was created.
        /// </summary>
        [DataMember]
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets or sets the system uuid that was used during replicationpoint creation.
        /// </summary>
        [DataMember]
        public Guid Uuid { get; set; }


        /// <summary>
        /// Gets or sets the system uuid of the system in which this replicationpoint was created.
        /// </summary>
        [DataMember]
        public Guid SystemUuid { get; set; }
            
        /// <summary>
        /// Gets or sets the system uuid of the system from which this replicationpoint was created.
        /// (e.g. if this is an import it is the system uuid of the system that was instructed to create the replicationpoint).
        /// </summary>
        [DataMember]
        public Guid SourceUuid { get; set; }

        /// <summary>
        /// Gets or sets the kind of the replicationpoint.
        /// </summary>
        [DataMember]
        public ReplicationPointKind Kind { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }
        #endregion
    }
}
