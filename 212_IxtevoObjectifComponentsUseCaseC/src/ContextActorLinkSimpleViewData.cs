/*
 * Carries the routing of a link edge, with its waypoints packed into one string and its join kind,
 * together with the link's stereotype id and name, as a serializable data contract.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaDiagramEnums;

    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class ContextActorLinkSimpleViewData : ViewData {
        /// <summary>
        /// The waypoints are sent as one opaque string; nothing in this class parses or checks it.
        /// </summary>
        [DataMember]
        public string WaypointsAsString { get; set; }
        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
