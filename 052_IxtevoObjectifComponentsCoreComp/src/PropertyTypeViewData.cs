/*
 * Defines a property type as view data. It holds a name, a kind and a cardinality from the entity
 * enumerations, display formats and a hidden flag. Optional child views carry the enum values and
 * the default value, and further fields name an accepted stereotype by name, id, hierarchical id
 * and hierarchy.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class PropertyTypeViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [ViewDataChildView]
        [DataMember]
        public EnumPropertyTypeViewData EnumPropertyType { get; set; }

        /// <summary>
        /// Enum members that are never set arrive as the enum's zero value; the same holds for
        /// Cardinality and both format members.
        /// </summary>
        [DataMember]
        public PropertyTypeType Type { get; set; }

        [DataMember]
        public PropertyTypeCardinality Cardinality { get; set; }

        [ViewDataChildView]
        [DataMember]
        public DefaultPropertyViewData DefaultValue { get; set; }

        [DataMember]
        public bool IsHidden { get; set; }

        [DataMember]
        public ByteArrayFormat ByteArrayFormat { get; set; }

        [DataMember]
        public LargeTextFormat LargeTextFormat { get; set; }

        [DataMember]
        public string AcceptedStereoTypeName { get; set; }
        [DataMember]
        public EntityId AcceptedStereoTypeId { get; set; }
        [DataMember]
        public string AcceptedStereoTypeHierarchicalId { get; set; }

        [DataMember]
        public string AcceptedStereoTypeHierarchy { get; set; }

        /// <summary>
        /// Kept as a String, matching the string form of AcceptedStereoTypeHierarchicalId.
        /// </summary>
        [DataMember]
        public String ParentStereoTypeHierarchicalId { get; set; }
    }
}
