/*
 * Mirrors the aggregation dialog data for an association between two classes, naming the ends
 * First and Second instead of container and part. Each end has its own property and attribute
 * EntityIds, cardinality, role name, ordered, unique and standard flags, string intermediary ids
 * and class view data. Constraints, note, name, element, element variation and tab position
 * settings are shared. The composition flag is the only aggregation member with no counterpart
 * here.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassDiagramClassAssociationDialogData : ViewData
    {
        [DataMember]
        public EntityId FirstPropertyId { get; set; }

        [DataMember]
        public EntityId SecondPropertyId { get; set; }

        [DataMember]
        public EntityId FirstAttributeId { get; set; }

        [DataMember]
        public EntityId SecondAttributeId { get; set; }

        [DataMember]
        public string FirstCardinality { get; set; }

        [DataMember]
        public string SecondCardinality { get; set; }

        [DataMember]
        public string FirstRoleName { get; set; }

        [DataMember]
        public string SecondRoleName { get; set; }

        [DataMember]
        public string Constraints { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public bool FirstIsOrdered { get; set; }

        [DataMember]
        public bool FirstIsUnique { get; set; }

        [DataMember]
        public bool SecondIsOrdered { get; set; }

        [DataMember]
        public bool SecondIsUnique { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// FirstClass and SecondClass use ClassDiagramClassViewData, the same type that holds the
        /// aggregation's container and part classes.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ClassDiagramClassViewData FirstClass { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ClassDiagramClassViewData SecondClass { get; set; }

        [DataMember]
        public bool FirstIsStandard { get; set; }

        [DataMember]
        public bool SecondIsStandard { get; set; }

        [DataMember]
        public string FirstAttributeIntermediaryId { get; set; }

        [DataMember]
        public string SecondAttributeIntermediaryId { get; set; }

        [DataMember]
        public string FirstPropertyIntermediaryId { get; set; }

        [DataMember]
        public string SecondPropertyIntermediaryId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementViewData Element { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementVariationViewData ElementVariation { get; set; }

        /// <summary>
        /// TabPositionSettings is a plain string, as in the other dialog data types, and this class
        /// does not interpret its content.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }
    }
}
