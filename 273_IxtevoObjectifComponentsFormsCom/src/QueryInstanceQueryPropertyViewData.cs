/*
 * Describes one query property as data: display name, element position value and id, navigation
 * path text, property type kind, a user-defined flag, a large-text format and a UTC flag.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class QueryInstanceQueryPropertyViewData : ViewData {
        [DataMember()]
        public string DisplayName { get; set; }
        /// <summary>
        /// A 64-bit position value held beside ElementPositionId; no ordering of any collection is
        /// enforced here.
        /// </summary>
        [DataMember()]
        public long ElementPositionPosition { get; set; }
        [DataMember()]
        public EntityId ElementPositionId { get; set; }
        [DataMember()]
        public string FullNavigationProperty { get; set; }
        [DataMember()]
        public PropertyTypeKind PropertyType { get; set; }
        [DataMember()]
        public bool IsUserDefinedProperty { get; set; }
        [DataMember()]
        public LargeTextFormat LargeTextFormat { get; set; }
        /// <summary>
        /// Plain flag serialized with the rest; this class holds no date value itself.
        /// </summary>
        [DataMember()]
        public bool IsUtc { get; set; }
    }
}
