using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// DataContract class for view data of "depends" stereotype.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDependsLinkSimpleViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the stereotypeName property.
        /// </summary>
        /// 
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the waypoints property.
        /// </summary>
        /// 
        [DataMember]
        public string WaypointsAsString { get; set; }

        /// <summary>
        /// Gets or sets the edge joint property.
        /// </summary>
        /// 
        [DataMember]
        public RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        /// <summary>
        /// Gets or sets the stereotypeId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets or sets the dependsReqRshipId property.
        /// </summary>
        /// 
        [DataMember]
        public EntityId DependsReqRshipId { get; set; }
    }
}
