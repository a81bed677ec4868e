/*
 * Holds the serializable state of one contains link between requirements on a simple diagram view:
 * its route, join style, stereotype and the id of the containment relationship it draws.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementContainsLinkSimpleViewData : ViewData
    {
        [DataMember]
        public string WaypointsAsString { get; set; }

        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Points at the containment relationship entity, while the other members only describe how
        /// it is shown.
        /// </summary>
        [DataMember]
        public EntityId ContainsReqRshipId { get; set; }
    }
}
