/*
 * Serializable binding description: a name, a key, a relationship kind, a direction flag and an
 * optional default value whose type name is carried separately as text.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class BindingViewData : ViewData {
        [DataMember()]
        public string Name { get; set; }
        /// <summary>
        /// Nullable, so it has three states: true, false, or null when no value was set.
        /// </summary>
        [DataMember()]
        public Nullable<bool> ContextIsSource { get; set; }
        [DataMember()]
        public RelationshipPropertyKind RelationshipPropertyKind { get; set; }
        [DataMember()]
        public string Key { get; set; }
        /// <summary>
        /// Typed object, so only runtime types the data contract serializer knows can be placed
        /// here; any other type makes serialization fail.
        /// </summary>
        [DataMember()]
        public object DefaultValue { get; set; }
        /// <summary>
        /// Serialized independently of DefaultValue and DefaultValueType; nothing in this class
        /// keeps the three consistent.
        /// </summary>
        [DataMember()]
        public bool IsDefaultValueSet { get; set; }
        [DataMember()]
        public string DefaultValueType { get; set; }
    }
}
