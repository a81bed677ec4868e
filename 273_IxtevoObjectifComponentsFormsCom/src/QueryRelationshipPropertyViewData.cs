/*
 * Relationship property description: key and type name, read-only and direction flags, stereotype
 * and context ids with hierarchy text, and four child collections for targets, sources, available
 * target types and create commands. It implements IQueryProperty, whose members must be met by
 * these properties or by another part of this partial class. Every property is a data member
 * serialized under its own name, so renaming any of them changes the serialized form.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas {
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
    public partial class QueryRelationshipPropertyViewData : ViewData, IQueryProperty {
        /// <summary>
        /// Targets and Sources share the element type QueryRelationshipTargetViewData; nothing here
        /// stops one item appearing in both lists.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<QueryRelationshipTargetViewData> Targets { get; set; }
        [DataMember()]
        public string Key { get; set; }
        [DataMember()]
        public string TypeName { get; set; }
        [DataMember()]
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Non-nullable here, unlike the Nullable&lt;bool&gt; ContextIsSource of BindingViewData,
        /// so a value absent from the input reads as false.
        /// </summary>
        [DataMember()]
        public bool ContextIsSource { get; set; }
        [DataMember()]
        public EntityId StereoTypeEntityId { get; set; }
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<QueryRelationshipTargetViewData> Sources { get; set; }
        [DataMember()]
        public RelationshipType RelationshipType { get; set; }
        [DataMember()]
        public EntityId ContextEntityId { get; set; }
        /// <summary>
        /// Held as a string while the other ids in this class are EntityId values, so it is not
        /// checked as an id here.
        /// </summary>
        [DataMember()]
        public string AvailableInStereoTypeId { get; set; }
        /// <summary>
        /// Nullable, so null is a third state distinct from true and false; InitiallyCreated beside
        /// it is a plain bool with no such state.
        /// </summary>
        [DataMember()]
        public Nullable<bool> InitiallyEmptyOrDefault { get; set; }
        [DataMember()]
        public bool InitiallyCreated { get; set; }
        [DataMember()]
        public EntityId ContextStereoTypeId { get; set; }
        [DataMember()]
        public string ContextStereoTypeHierarchy { get; set; }
        [DataMember()]
        public QueryPropertySourceKind PropertySource { get; set; }
        [DataMember()]
        public bool IsOwnerProperty { get; set; }
        [DataMember()]
        public string ContextStereoTypeContextKind { get; set; }
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<QueryRelationshipAvailableTargetTypeData> AvailableTargetTypes { get; set; }
        [DataMember()]
        public string FilterPropertyNavigationPath { get; set; }
        [DataMember()]
        public bool AllowsMultipleRelationshipsToTarget { get; set; }
        [DataMember()]
        [ViewDataChildViewCollectionAttribute()]
        public ViewDataCollection<QueryRelationshipPropertyCreateCommandViewData> CreateCommands { get; set; }
    }
}
