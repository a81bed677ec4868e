/*
 * Defines the serializable detail of a stereotype under the shared contract namespace.
 * StereoTypeDetailViewData is the root. It holds StereoTypePropertyTypeViewData items, and each of
 * those can carry enum details and a PropertyTypeDefaultPropertyViewData as child views.
 * StereoTypeStaticPropertyViewData items and a DescriptionTemplateViewData hang directly off the
 * root. Many references travel twice, as an EntityId and as a name string, so id and name arrive
 * together.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
	#region Modelling/StereoType
	/// <summary>
	/// Serializable Wrapper for the View Model
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
	public class StereoTypeDetailViewData : ViewData
	{
		// -----------------------------------------------------------------
		// Serialization
		// -----------------------------------------------------------------

		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// BuildIn here is a long, not a bool, while the property type's IsBuildIn below is a bool;
		/// the two are not interchangeable on the wire.
		/// </summary>
		[DataMember]
		public long BuildIn { get; set; }
		[DataMember]
		public bool Visible { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StereoTypeStaticPropertyViewData> StaticProperties { get; set; }
		[DataMember]
		public string Rationale { get; set; }
		[DataMember]
		[ViewDataChildView]
		public DescriptionTemplateViewData DescriptionTemplate { get; set; }
		[DataMember]
		public StereoTypeContextKind ContextKind { get; set; }
		[DataMember]
		public string IdentifierPattern { get; set; }
		/// <summary>
		/// Seed and increment are nullable, so null stays distinct from a seed or step of 0;
		/// nothing here requires the pair to be both set or both null.
		/// </summary>
		[DataMember]
		public long? IdentitySeed { get; set; }
		[DataMember]
		public long? IdentityIncrement { get; set; }
		/// <summary>
		/// Only the super stereotype's id is sent here; its context kind travels separately as
		/// SuperStereoTypeContextKind.
		/// </summary>
		[DataMember]
		public EntityId SuperStereoTypeId { get; set; }
		[DataMember]
		public string TabPositionSettings { get; set; }
		[DataMember]
		public bool TypeHasIdentifier { get; set; }
		/// <summary>
		/// Raw icon bytes; DataContractSerializer writes a byte array as base64 text, so a
		/// 3000-byte icon becomes 4000 characters on the wire.
		/// </summary>
		[DataMember]
		public byte[] Icon { get; set; }
		[DataMember]
		public bool IsArtifact { get; set; }
		[DataMember]
		public bool IsArtifactRelationship { get; set; }
		/// <summary>
		/// The source and target ends of a relationship stereotype each travel as an id plus a
		/// name.
		/// </summary>
		[DataMember]
		public EntityId RshipSourceStereoTypeId { get; set; }
		[DataMember]
		public string RshipSourceStereoTypeName { get; set; }
		[DataMember]
		public EntityId RshipTargetStereoTypeId { get; set; }
		[DataMember]
		public string RshipTargetStereoTypeName { get; set; }
		[DataMember]
		public bool IsStereotypeUsed { get; set; }
        [DataMember]
        public bool Abstract { get; set; }
        /// <summary>
        /// The stereotype's own property type items, each able to carry an enum property type view
        /// and a default value as child views.
        /// </summary>
        [DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StereoTypePropertyTypeViewData> PropertyTypes { get; set; }
		[DataMember]
		public bool IsGlobal { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StereoTypeAggregationViewData> ParentStereoTypeAggregations { get; set; }
		[DataMember]
		[ViewDataChildView]
		public StereotypeSettingsViewData StereotypeSettings { get; set; }
		[DataMember]
		public bool IsActivity { get; set; }
		/// <summary>
		/// Nullable color, so null differs from 0; IsStereoTypeCustomColorEnabled is a separate
		/// flag, so a color value can be present while that flag is false.
		/// </summary>
		[DataMember]
		public long? StereoTypeCustomColor { get; set; }
		[DataMember]
		public bool Ordered { get; set; }
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<StereoTypeTextSnippetViewData> TextSnippets { get; set; }
		[DataMember]
		public EntityId ContextEntityId { get; set; }
		[DataMember]
		public StereoTypeContextKind SuperStereoTypeContextKind { get; set; }
		[DataMember]
		public bool CalculatedPropertiesForAllInstancesActivated { get; set; }
		[DataMember]
		[ViewDataChildView]
		public DialogSettingsViewData DialogSettings { get; set; }
		[DataMember]
		public bool IsStereoTypeCustomColorEnabled { get; set; }
        /// <summary>
        /// Also nullable, and independent of StereoTypeCustomColor; the two colors are sent side by
        /// side.
        /// </summary>
        [DataMember]
        public long? PreSelectedStereotypeCustomColor { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DocumentTemplateForStereotypeViewData> AvailableDocumentTemplates { get; set; }
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<HierarchicalQueryForStereotypeViewData> AvailableHierarchicalQueries { get; set; }
        /// <summary>
        /// Unlike the EntityId-typed ids above, this id is carried as a plain string.
        /// </summary>
        [DataMember]
        public string HierarchicalSuperStereotypeId { get; set; }
    }

    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class StereoTypePropertyTypeViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public string Name { get; set; }
        /// <summary>
        /// EnumPropertyTypeView, ByteArrayFormat and LargeTextFormat are all sent whatever Type
        /// holds, since nothing in this type ties them to it.
        /// </summary>
        [DataMember]
        public PropertyTypeType Type { get; set; }
        [DataMember]
        [ViewDataChildView]
        public EnumPropertyTypeViewData EnumPropertyTypeView { get; set; }
        [DataMember]
        [ViewDataChildView]
        public PropertyTypeDefaultPropertyViewData DefaultValue { get; set; }
        [DataMember]
        public ByteArrayFormat ByteArrayFormat { get; set; }
        [DataMember]
        public LargeTextFormat LargeTextFormat { get; set; }
        [DataMember]
        public bool IsBuildIn { get; set; }
        [DataMember]
        public EntityId AcceptedStereoTypeId { get; set; }
        [DataMember]
        public string AcceptedStereoTypeName { get; set; }
        /// <summary>
        /// The inverse side of a property travels as its id and name, plus the names of the owning
        /// stereotype and of the owning property type.
        /// </summary>
        [DataMember]
        public EntityId InversePropertyTypeId { get; set; }
        [DataMember]
        public string InversePropertyTypeName { get; set; }
        [DataMember]
        public string InverseOwnerStereoTypeName { get; set; }
        [DataMember]
        public string InverseOwnerPropertyTypeName { get; set; }
        [DataMember]
        public bool IsGlobalPropertyType { get; set; }
        [DataMember]
        public bool IsAcceptedStereoTypeGlobal { get; set; }
        /// <summary>
        /// The formula configuration and the formula property type's full type name travel as plain
        /// strings, with no typing on the wire.
        /// </summary>
        [DataMember]
        public string FormulaConfiguration { get; set; }
        [DataMember]
        public string FormulaPropertyTypeFullTypeName { get; set; }
        [DataMember]
        public string Description { get; set; }
    }

    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class PropertyTypeDefaultPropertyViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public string ValueAsString { get; set; }
        /// <summary>
        /// The default value sits in typed slots: string, nullable bool, long and double, plus an
        /// enum value id. The nullable slots use null for empty rather than false or 0, and the
        /// type does not force exactly one slot to be filled.
        /// </summary>
        [DataMember]
        public bool? ValueAsBool { get; set; }
        [DataMember]
        public long? ValueAsLong { get; set; }
        [DataMember]
        public EntityId ValueAsEnumValueId { get; set; }
        [DataMember]
        public EntityId PropertyTypeId { get; set; }
        /// <summary>
        /// An enum default is sent both as ValueAsEnumValueId and as this name.
        /// </summary>
        [DataMember]
        public string DefaultEnumPropertyValueName { get; set; }
        [DataMember]
        public double? ValueAsDouble { get; set; }
    }

    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class StereoTypeStaticPropertyViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public string ValueAsString { get; set; }
        /// <summary>
        /// Each static property is a name plus its value as a string, without the typed slots that
        /// PropertyTypeDefaultPropertyViewData has.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }

    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class DescriptionTemplateViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public string TemplateContent { get; set; }
    }
	#endregion
}
