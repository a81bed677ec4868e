/*
 * Holds the same members as the attribute view data, but for a class property. There the container
 * and part ids are declared in the opposite order, which does not change the serialized form,
 * because data members without an explicit Order are written alphabetically.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassDiagramClassPropertyViewData : ViewData
    {
        [DataMember]
        public string TypeName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId TypeId { get; set; }

        [DataMember]
        public string TechnicalName { get; set; }

        [DataMember]
        public string IntermediaryId { get; set; }

        [DataMember]
        public EntityId ImplementedContainerAggregationId { get; set; }

        [DataMember]
        public EntityId ImplementedPartAggregationId { get; set; }

        [DataMember]
        public EntityId ImplementedSecondAssociationId { get; set; }

        [DataMember]
        public EntityId ImplementedFirstAssociationId { get; set; }
    }
}
