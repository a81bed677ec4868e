/*
 * Carries the values edited in a class diagram aggregation dialog as a data contract. The two ends
 * of the aggregation, container and part, each get a matching set of members: cardinality, role
 * name, ordered, unique and standard flags, attribute and property references, and class view
 * data. Name, constraints, note and the composition flag are shared by both ends. Every property
 * is a DataMember with no explicit Name or Order, so the serializer writes each one under its
 * property name in alphabetical order, and renaming a property changes the serialized contract.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The contract namespace is part of every serialized element name, so both sides of an
    /// exchange must use this exact string; the other class view datas in this namespace carry the
    /// same value.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassDiagramAggregationDialogData : ViewData
    {
        [DataMember]
        public string ContainerCardinality { get; set; }

        [DataMember]
        public string PartCardinality { get; set; }

        [DataMember]
        public string ContainerRoleName { get; set; }

        [DataMember]
        public string PartRoleName { get; set; }

        [DataMember]
        public string Constraints { get; set; }

        /// <summary>
        /// Composition is a plain bool, so a serialized message that omits it deserializes to
        /// false.
        /// </summary>
        [DataMember]
        public bool Composition { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public bool ContainerIsOrdered { get; set; }

        [DataMember]
        public bool ContainerIsUnique { get; set; }

        [DataMember]
        public bool PartIsOrdered { get; set; }

        [DataMember]
        public bool PartIsUnique { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Each end is referenced twice: by the EntityId members here and by the string
        /// IntermediaryId members further down, giving four of each kind across container and part,
        /// attribute and property.
        /// </summary>
        [DataMember]
        public EntityId PartPropertyId { get; set; }

        [DataMember]
        public EntityId ContainerPropertyId { get; set; }

        [DataMember]
        public EntityId ContainerAttributeId { get; set; }

        [DataMember]
        public EntityId PartAttributeId { get; set; }

        [DataMember]
        public bool ContainerIsStandard { get; set; }

        [DataMember]
        public bool PartIsStandard { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        [DataMember]
        public string ContainerAttributeIntermediaryId { get; set; }

        [DataMember]
        public string PartAttributeIntermediaryId { get; set; }

        [DataMember]
        public string ContainerPropertyIntermediaryId { get; set; }

        [DataMember]
        public string PartPropertyIntermediaryId { get; set; }

        /// <summary>
        /// ContainerClass and PartClass are ClassDiagramClassViewData child views, whose Attributes
        /// and ClassProperties collections hold the attribute and property view data of each end
        /// class.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ClassDiagramClassViewData ContainerClass { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ClassDiagramClassViewData PartClass { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementVariationViewData ElementVariation { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
