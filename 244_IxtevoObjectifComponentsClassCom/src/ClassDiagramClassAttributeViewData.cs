/*
 * Describes one attribute of a class shown on a class diagram: its name, technical name, type name
 * and type id, and an intermediary id string. The four Implemented ids refer to aggregation ends
 * (part and container) and association ends (first and second), matching the end pairs of the
 * aggregation and association dialog data.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassDiagramClassAttributeViewData : ViewData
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
        public EntityId ImplementedPartAggregationId { get; set; }

        [DataMember]
        public EntityId ImplementedContainerAggregationId { get; set; }

        [DataMember]
        public EntityId ImplementedSecondAssociationId { get; set; }

        [DataMember]
        public EntityId ImplementedFirstAssociationId { get; set; }
    }
}
