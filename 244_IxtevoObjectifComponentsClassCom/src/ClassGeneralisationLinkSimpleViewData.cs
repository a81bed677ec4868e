/*
 * A reduced form of the generalisation link view data. It keeps only the stereotype name and id,
 * the waypoints as a string, the edge join kind and the generalisation id, and drops the label
 * positions and node ids.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassGeneralisationLinkSimpleViewData : ViewData
    {
        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public string WaypointsAsString { get; set; }

        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public EntityId GeneralisationId { get; set; }
    }
}
