/*
 * Holds the serializable state of one satisfies-requirement link on a class diagram's simple view:
 * its route, its join style, its stereotype and the id of the relationship it draws. It has no
 * behaviour of its own.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// The contract namespace and the property names together name each member on the wire.
    /// Renaming either breaks the exchange with the other side.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramSimpleViewData", "AdditionalChildren")]
    public class ClassDiagramSatisfiesReqLinkSimpleViewData : ViewData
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
        /// Points at the relationship entity itself, while the other members describe only how the
        /// link is shown.
        /// </summary>
        [DataMember]
        public EntityId SatisfiesReqRshipId { get; set; }
    }
}
