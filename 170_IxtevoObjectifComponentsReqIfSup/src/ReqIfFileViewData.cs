/*
 * Defines the data contract view data that describes a ReqIF file and the mapping used to import
 * it. ReqIfFileViewData is the root of the file side. It holds collections of spec object,
 * specification, spec relation and relation group types, each with its own attribute definitions,
 * plus the file's enumeration datatypes. A second tree describes the mapping: each
 * SpecTypeMappingViewData nests attribute definition mappings, which in turn nest enum value
 * mappings. These mappings refer to stereotype, property type and enum value views by UUID
 * strings. Every class shares one contract namespace, and every property is a plain auto get/set
 * with no logic.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas
{
    /// <summary>
    /// The contract namespace and the class name together identify this type in serialized data, so
    /// changing either breaks exchange with anything that uses the old contract. DataMember has no
    /// Order, so members serialize alphabetically after base members rather than in declaration
    /// order, and members missing from the input are left at their defaults.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfFileViewData : ViewData
    {
        /// <summary>
        /// SpecObjectTypes, SpecificationTypes, SpecRelationTypes and RelationGroupTypes each use a
        /// separate class of the same shape (attribute definitions, Identifier, Description,
        /// LongName), so a shape change made to one kind has to be repeated in the other three to
        /// keep them alike.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecObjectTypeViewData> SpecObjectTypes { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecificationTypeViewData> SpecificationTypes { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SpecRelationTypeViewData> SpecRelationTypes { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<RelationGroupTypeViewData> RelationGroupTypes { get; set; }

        [DataMember]
        public string ReqIfToolId { get; set; }

        /// <summary>
        /// AttributeDefinitionViewData.EnumTypeIdentifier is a string, not a reference into this
        /// collection, so nothing in these types links the two.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DatatypeDefinitionEnumerationData> Enumerations { get; set; }

        /// <summary>
        /// A plain DateTime; if it is never set, it arrives as DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime CreationTime { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecObjectTypeViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<AttributeDefinitionViewData> AttributeDefinitions { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LongName { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecificationTypeViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<AttributeDefinitionViewData> AttributeDefinitions { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LongName { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecRelationTypeViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<AttributeDefinitionViewData> AttributeDefinitions { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LongName { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class AttributeDefinitionViewData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LongName { get; set; }
        
        /// <summary>
        /// A long code whose values these types do not define; ReqIfPropertyTypeViewData and
        /// ReqIfDomainElementPropertyViewData keep PropertyType in the same long form.
        /// </summary>
        [DataMember]
        public long AttributeType { get; set; }

        /// <summary>
        /// AttributeDefinitionMappingViewData and ReqIfPropertyTypeViewData declare the same flag
        /// name as separate properties, so setting one sets none of the others.
        /// </summary>
        [DataMember]
        public bool IsCurrentState { get; set; }

        [DataMember]
        public string EnumTypeIdentifier { get; set; }
    }

    /// <summary>
    /// Holds the mapping of the spec type named by SpecTypeIdentifier onto the stereotype in
    /// StereotypeUuid, with attribute mappings beneath it. IsNew, NewName, IsMappingEnabled and
    /// WasMerged recur at each level of the mapping tree and are set per level, not inherited from
    /// the parent.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecTypeMappingViewData : ViewData
    {
        [DataMember]
        public string SpecTypeIdentifier { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<AttributeDefinitionMappingViewData> AttributeDefinitionMappings { get; set; }

        /// <summary>
        /// A string, while ReqIfStereoTypeViewData.Uuid is a Guid, so matching the two needs a
        /// parse or format step that agrees on the string form.
        /// </summary>
        [DataMember]
        public string StereotypeUuid { get; set; }

        [DataMember]
        public bool IsNew { get; set; }

        [DataMember]
        public string NewName { get; set; }

        [DataMember]
        public bool IsMappingEnabled { get; set; }

        [DataMember]
        public bool WasMerged { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class AttributeDefinitionMappingViewData : ViewData
    {
        /// <summary>
        /// Also a string, compared against the Guid in ReqIfPropertyTypeViewData.Uuid.
        /// </summary>
        [DataMember]
        public string PropertyTypeUuid { get; set; }

        [DataMember]
        public string AttributeDefinitionIdentifier { get; set; }

        [DataMember]
        public string PropertyName { get; set; }

        [DataMember]
        public bool IsNew { get; set; }

        [DataMember]
        public string NewName { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<EnumValueMappingViewData> EnumValueMappings { get; set; }

        [DataMember]
        public bool IsMappingEnabled { get; set; }

        [DataMember]
        public bool WasMerged { get; set; }

        [DataMember]
        public bool IsCurrentState { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfStereoTypeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        /// <summary>
        /// Makes stereotypes a tree of this same type, and the type sets no depth limit, so code
        /// visiting all of it must recurse to any depth.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfStereoTypeViewData> SubStereotypes { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfPropertyTypeViewData> PropertyTypes { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfPropertyTypeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ReqIfEnumValueViewData> EnumValues { get; set; }

        [DataMember]
        public long PropertyType { get; set; }

        [DataMember]
        public bool IsCurrentState { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfDomainElementPropertyViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public long PropertyType { get; set; }
    }

    /// <summary>
    /// SpecTypeMappingRowData, AttributeDefinitionMappingRowData and EnumValueMappingRowData nest
    /// in three levels like the mapping view data, but declare no values of their own beyond the
    /// collection linking each level to the next.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class SpecTypeMappingRowData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<AttributeDefinitionMappingRowData> AttributeDefinitionMappingRows { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class AttributeDefinitionMappingRowData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<EnumValueMappingRowData> EnumValueMappingRows { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfMappingViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsInUse { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class RelationGroupTypeViewData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<AttributeDefinitionViewData> AttributeDefinitions { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LongName { get; set; }
    }

    /// <summary>
    /// Declares no members, so it only ends the row nesting with a distinct type.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class EnumValueMappingRowData : ViewData
    {

    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class ReqIfEnumValueViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class DatatypeDefinitionEnumerationData : ViewData
    {
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DatatypeDefinitionEnumerationValueData> Values { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LongName { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class DatatypeDefinitionEnumerationValueData : ViewData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string LongName { get; set; }

        /// <summary>
        /// Kept apart from the position in Values, and nothing here keeps the collection order in
        /// line with Index.
        /// </summary>
        [DataMember]
        public long Index { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReqIfSupportComponent/ReqIfSupportViewDatas")]
    public class EnumValueMappingViewData : ViewData
    {
        [DataMember]
        public string EnumValueIdentifier { get; set; }

        /// <summary>
        /// A string, while ReqIfEnumValueViewData.Uuid is a Guid, like the other UUID links in the
        /// mapping tree.
        /// </summary>
        [DataMember]
        public string EnumPropertyTypeValueUuid { get; set; }

        [DataMember]
        public string NewName { get; set; }

        [DataMember]
        public bool IsNew { get; set; }

        [DataMember]
        public bool WasMerged { get; set; }
    }
}
