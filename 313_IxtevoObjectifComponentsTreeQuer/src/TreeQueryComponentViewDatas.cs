#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas {
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using DateTimeFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.DateTimeFormat;
	using CoreViewDatas = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	/// <summary>
	/// ViewData for Grid Columns
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class GridColumnViewData : ViewData {
		/// <summary>
		/// The properties key, maybe with path
		/// </summary>
		[DataMember]
		public string Key { get; set; }
	
		/// <summary>
		/// The display name
		/// </summary>
		[DataMember]
		public string DisplayName { get; set; }
	
		/// <summary>
		/// Indicates whether it's a build in property or not
		/// </summary>
		[DataMember]
		public bool IsBuiltInProperty { get; set; }
	
		/// <summary>
		/// Indicates whether this column is read-only or not
		/// </summary>
		[DataMember]
		public bool IsReadOnly { get; set; }
	
		/// <summary>
		/// The property type as a string
		/// </summary>
		[DataMember]
		public string FullTypeName { get; set; }
	
		/// <summary>
		/// The width of this column
		/// </summary>
		[DataMember]
		public double? ColumnWidth { get; set; }
	
		/// <summary>
		/// True when this column in hidden
		/// </summary>
		[DataMember]
		public bool IsHidden { get; set; }
	
		/// <summary>
		/// The index of this column
		/// </summary>
		[DataMember]
		public long Index { get; set; }
	
		/// <summary>
		/// The format of a large text property, Plain when this is no text property
		/// </summary>
		[DataMember]
		public LargeTextFormat LargeTextFormat { get; set; }
	
		/// <summary>
		/// The kind of a byte array property, Plain when this is no byte array property
		/// </summary>
		[DataMember]
		public ByteArrayFormat ByteArrayFormat { get; set; }
	
		/// <summary>
		/// This columns property type kind
		/// </summary>
		[DataMember]
		public TreeQueryPropertyTypeKind TreeQueryPropertyTypeKind { get; set; }
	
		/// <summary>
		/// Enumeration values
		/// </summary>
		[DataMember]
		public Dictionary<long, String> EnumValues { get; set; }
	
		/// <summary>
		/// Column's sort index
		/// </summary>
		[DataMember]
		public long? SortIndex { get; set; }
	
		/// <summary>
		/// Column's sort order
		/// </summary>
		[DataMember]
		public SortOrderKind SortOrder { get; set; }
	
		/// <summary>
		/// The date time format of a DateTime property, Invalid when this is no DateTime property
		/// </summary>
		[DataMember]
		public DateTimeFormat DateTimeFormat { get; set; }
	
		/// <summary>
		/// True when this column references to a user defined property or a calculated property otherwise false
		/// </summary>
		[DataMember]
		public bool IsUserDefinedProperty { get; set; }
	
		/// <summary>
		/// True when this column refers to a datetime and the value shall be displayed as a utc date time
		/// </summary>
		[DataMember]
		public bool IsUtc { get; set; }
	
		/// <summary>
		/// Shows whether the column's property is in revision context or not
		/// </summary>
		[DataMember]
		public bool IsRevisionContext { get; set; }
	}
	
	/// <summary>
	/// ViewData for Customized View Type
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData", "AdditionalChildren")]
	[ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
	public class CustomizedViewTypeViewData : ViewData {
		/// <summary>
		/// UUID from view type
		/// </summary>
		[DataMember]
		public Guid ViewUuid { get; set; }
	
		/// <summary>
		/// UUID from customized view type
		/// </summary>
		[DataMember]
		public Guid CustomizedViewUuid { get; set; }
	
		/// <summary>
		/// Name of the view
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	
		/// <summary>
		/// The Qualified StreotypeName Name of the Context ElementDefinition
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
	
		/// <summary>
		/// The Context Elements StereoType Id
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	
		/// <summary>
		/// Type of the view type: entity view type
		/// </summary>
		[DataMember]
		public string ViewDataTypeId { get; set; }
	
		/// <summary>
		/// ToolTip with the information for the customized view type.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	
		/// <summary>
		/// Icon from customized view type
		/// </summary>
		[DataMember]
		public byte[] Icon { get; set; }
	}

	/// <summary>
	/// ViewData for Customized View Type Dialog
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class CustomizedViewTypeDialogData : ViewData {
		/// <summary>
		/// The UUID of the view.
		/// </summary>
		[DataMember]
		public Guid ViewUuid { get; set; }
	
		/// <summary>
		/// The UUID of the customized view.
		/// </summary>
		[DataMember]
		public Guid CustomizedViewUuid { get; set; }
	
		/// <summary>
		/// The filter of the customized view, carried as a plain string. Its format is not checked
		/// here, so the sender and receiver must agree on it. The DataMember has no explicit Name,
		/// so the property name is the serialized member name, and renaming it breaks clients built
		/// against the old contract. A null value is sent as nil rather than as an empty string, so
		/// readers should handle both.
		/// </summary>
		[DataMember]
		public string Filter { get; set; }
	
		/// <summary>
		/// The name of the view.
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// view type compositions from customized view type
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CustomizedViewTypeCompositionViewData> ChildCustomizedViewTypeCompositions { get; set; }

		/// <summary>
		/// view type property selections from customized view type
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ViewTypePropertySelectionViewData ViewTypePropertySelectionView { get; set; }

		/// <summary>
		/// the available view types
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ViewTypeViewData> AvailableViewTypes { get; set; }
	
		/// <summary>
		/// The Name of the Context Element
		/// </summary>
		[DataMember]
		public string ContextElementName { get; set; }
	
		/// <summary>
		/// The Context Element Id
		/// </summary>
		[DataMember]
		public EntityId ContextElementId { get; set; }
	
		/// <summary>
		/// Storing the settings for Tab Position AND for Tab show elements AND tab show triples, beginning from Ria 2.8.1
		/// </summary>
		[DataMember]
		public string TabPositionSettings { get; set; }
	
		/// <summary>
		/// The workload unit of the context.
		/// </summary>
		[DataMember]
		public WorkloadUnit WorkloadUnit { get; set; }
	
		/// <summary>
		/// The time unit of the context.
		/// </summary>
		[DataMember]
		public TimeUnit TimeUnit { get; set; }
	
		/// <summary>
		/// EntityId of the owning pattern
		/// </summary>
		[DataMember]
		public EntityId OwningPatternId { get; set; }
	
		/// <summary>
		/// HierarchicalId of the owning pattern
		/// </summary>
		[DataMember]
		public string OwningPatternHierarchicalId { get; set; }

		/// <summary>
		/// Further settings of the customized view, carried as one opaque string next to
		/// TabPositionSettings. No structure is imposed here, so any parsing and any default for
		/// null or empty input belong to the reader. Its serialized member name is the property
		/// name, and the same rename rule as the other members applies. It has no ViewDataChildView
		/// attribute, so it travels as a value and not as a child view.
		/// </summary>
		[DataMember]
		public string AdditionalSettings { get; set; }

		/// <summary>
		/// Shows whether the customized view type is a template context
		/// </summary>
		[DataMember]
		public bool IsTemplateContext { get; set; }

		/// <summary>
		/// Icon from customized view type
		/// </summary>
		[DataMember]
		public byte[] Icon { get; set; }
	
		/// <summary>
		/// ToolTip with the information for the customized view type.
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// The Source Context Elements StereoTypeName
		/// </summary>
		[DataMember]
		public string SourceContextElementStereoTypeName { get; set; }
	
		/// <summary>
		/// The Target Context Elements StereoTypeName
		/// </summary>
		[DataMember]
		public string TargetContextElementStereoTypeName { get; set; }
	
		/// <summary>
		/// The Source Context Elements StereoType Id for the impact analysis view
		/// </summary>
		[DataMember]
		public EntityId SourceContextElementStereoTypeId { get; set; }
	
		/// <summary>
		/// The target Context Elements StereoType Id for the impact analysis view
		/// </summary>
		[DataMember]
		public EntityId TargetContextElementStereoTypeId { get; set; }
	}

	/// <summary>
	/// ViewData for View Type
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class ViewTypeViewData : ViewData {
		/// <summary>
		/// Name of the view type
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	
		/// <summary>
		/// Type of the view type: entity view type OR query view type
		/// </summary>
		[DataMember]
		public string Type { get; set; }
	
		/// <summary>
		/// UUID from view type
		/// </summary>
		[DataMember]
		public Guid ViewUuid { get; set; }

		/// <summary>
		/// view type with all compositions and attributes
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ViewTypeCompositionViewData> ChildViewTypeCompositions { get; set; }
	
		/// <summary>
		/// The Full Name of the Entity Type the view type is Based on
		/// </summary>
		[DataMember]
		public string FullyQualifiedName { get; set; }
	
		/// <summary>
		/// The Context Elements Full Type Name for the impact analysis view
		/// </summary>
		[DataMember]
		public string ContextElementFullTypeName { get; set; }
	
		/// <summary>
		/// The Context Elements StereoTypeName for the impact analysis view
		/// </summary>
		[DataMember]
		public string ContextElementStereoTypeName { get; set; }
	}

	/// <summary>
	/// ViewData for view type composition
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class ViewTypeCompositionViewData : ViewData {
		/// <summary>
		/// the role name of the child view type
		/// </summary>
		[DataMember]
		public string ChildRoleName { get; set; }

		/// <summary>
		/// UUID from view type composition
		/// </summary>
		[DataMember]
		public Guid CompositionUuid { get; set; }

		/// <summary>
		/// child view types from view type composition
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ViewTypeViewData ChildViewType { get; set; }
	
		/// <summary> 
		/// True when the view type composition is a manual view type composition
		/// </summary>
		[DataMember]
		public bool IsManualComposition { get; set; }
	
		/// <summary> 
		/// True when the manual view type composition can be a source view type composition
		/// </summary>
		[DataMember]
		public bool ManualViewTypeCompositionCanBeSource { get; set; }
	
		/// <summary> 
		/// True when the manual view type composition can be a target view type composition
		/// </summary>
		[DataMember]
		public bool ManualViewTypeCompositionCanBeTarget { get; set; }

		/// <summary> 
		/// LocalizationKey 
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }
	}

	/// <summary>
	/// ViewData for customized view type composition
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class CustomizedViewTypeCompositionViewData : ViewData {
		/// <summary>
		/// UUID from view type composition
		/// </summary>
		[DataMember]
		public Guid CompositionUuid { get; set; }

		/// <summary>
		/// UUID from customized view type composition
		/// </summary>
		[DataMember]
		public Guid CustomizedCompositionUuid { get; set; }

		/// <summary>
		/// customized child view types from customized view type composition
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ChildCustomizedViewTypeViewData ChildCustomizedViewType { get; set; }
	
		/// <summary>
		/// The navigation path for this composition (the collection/reference property name)
		/// </summary>
		[DataMember]
		public string NavigationPath { get; set; }
	
		/// <summary>
		/// True when the view type composition is a manual view type composition
		/// </summary>
		[DataMember]
		public bool IsManualComposition { get; set; }
	
		/// <summary>
		/// True when the manual view type composition can be a source view type composition
		/// </summary>
		[DataMember]
		public bool ManualViewTypeCompositionCanBeSource { get; set; }
	
		/// <summary>
		/// True when the manual view type composition can be a target view type composition
		/// </summary>
		[DataMember]
		public bool ManualViewTypeCompositionCanBeTarget { get; set; }

		/// <summary>
		/// Navigation path LocalizationKey
		/// </summary>
		[DataMember]
		public string NavigationPathLocalizationKey { get; set; }
	}

	/// <summary>
	/// ViewData for child customized view type
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class ChildCustomizedViewTypeViewData : ViewData {
		/// <summary>
		/// UUID from view type
		/// </summary>
		[DataMember]
		public Guid ViewUuid { get; set; }
	
		/// <summary>
		/// UUID from customized view type
		/// </summary>
		[DataMember]
		public Guid CustomizedViewUuid { get; set; }
	
		/// <summary>
		/// The filter of this child customized view type, as a plain string, like the one on the
		/// dialog data. This child can be nested through ChildCustomizedViewTypeCompositions, which
		/// holds compositions that hold further children. Each level therefore has its own Filter,
		/// and one level's value says nothing about another's. Null is transmitted as nil.
		/// </summary>
		[DataMember]
		public string Filter { get; set; }

		/// <summary>
		/// customized view type properties from customized view type
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CustomizedViewTypePropertyViewData> CustomizedViewTypeProperties { get; set; }

		/// <summary>
		/// view type compositions from customized view type
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CustomizedViewTypeCompositionViewData> ChildCustomizedViewTypeCompositions { get; set; }

		/// <summary>
		/// customized view type paths from customized view type
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CustomizedViewTypePathViewData> CustomizedViewTypePaths { get; set; }

		/// <summary>
		/// view type property selections from customized view type
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ViewTypePropertySelectionViewData ViewTypePropertySelectionView { get; set; }
	
		/// <summary>
		/// The full type name of the entity/entity instance associated with this view type
		/// </summary>
		[DataMember]
		public string Type { get; set; }

		/// <summary>
		/// the context elements of this customized view type
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CustomizedViewTypeContextViewData> ContextElements { get; set; }
	
		/// <summary>
		/// Source entity type fullname to differ between TestCaseInfo and TestResult
		/// </summary>
		[DataMember]
		public string SourceEntityTypeFullName { get; set; }
	}

	/// <summary>
	/// ViewData for view type property
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class CustomizedViewTypePropertyViewData : ViewData {
		/// <summary>
		/// containing the DisplayName for export
		/// </summary>
		[DataMember]
		public string DisplayName { get; set; }

		/// <summary>
		/// UUID from view type property
		/// </summary>
		[DataMember]
		public Guid? AttributeUuid { get; set; }
	
		/// <summary>
		/// UUID from customized view type property
		/// </summary>
		[DataMember]
		public Guid CustomizedAttributeUuid { get; set; }
	
		/// <summary>
		/// attribute kind of this view type property
		/// </summary>
		[DataMember]
		public ViewAttributeKind AttributeKind { get; set; }
	
		/// <summary>
		/// position of this view type property
		/// </summary>
		[DataMember]
		public long Position { get; set; }
	
		/// <summary>
		/// StereoType property type id
		/// </summary>
		[DataMember]
		public EntityId StereoTypePropertyTypeId { get; set; }
	
		/// <summary>
		/// UUID from customized view type path
		/// </summary>
		[DataMember]
		public Guid CustomizedViewTypePathUuid { get; set; }
	
		/// <summary>
		/// Customized path UUID which is hold by the CustomizedViewTypePath
		/// </summary>
		[DataMember]
		public Guid CustomizedViewTypePathCustomizedPathUuid { get; set; }
	
		/// <summary>
		/// EntityId of the CustomizedViewTypePath
		/// </summary>
		[DataMember]
		public EntityId CustomizedViewTypePathId { get; set; }
	
		/// <summary>
		/// Name of the attribute
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	
		/// <summary>
		/// The property path to be displayed
		/// </summary>
		[DataMember]
		public string NavigationPath { get; set; }

		/// <summary>
		/// Describes the path in terms of ViewType UUIDs
		/// </summary>
		[DataMember]
		public string ViewTypeUuidPath { get; set; }
	
		/// <summary>
		/// UUID from view type path if the property is from a view type path
		/// </summary>
		[DataMember]
		public Guid? ViewTypePathUuid { get; set; }
	
		/// <summary>
		/// SortOrder SortIndex of view type properties
		/// </summary>
		[DataMember]
		public long? SortIndex { get; set; }
	
		/// <summary>
		/// SortOrder (Asc or Dec) of view type property
		/// </summary>
		[DataMember]
		public SortOrderKind SortOrder { get; set; }

		/// <summary>
		/// attribute LocalizationKey
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }

		/// <summary>
		/// The name of the context element in full av2/sip2 representation
		/// </summary>
		[DataMember]
		public string ContextElementFullName { get; set; }

		/// <summary>
		/// All the navigation localization path elements for the path property in NavigationPath 
		/// </summary>
		[DataMember]
		public List<CoreViewDatas.LocalizationKeyInfo> NavigationLocalizationKeys { get; set; }

		/// <summary>
		/// The date time format of a DateTime property, Invalid when this is no DateTime property
		/// </summary>
		[DataMember]
		public DateTimeFormat DateTimeFormat { get; set; }
	
		/// <summary>
		/// Value type of the calculated property is used to create calculated column(read only) in filter grid else null.
		/// </summary>
		[DataMember]
		public string CalculatedPropertyFullTypeName { get; set; }
	}


	/// <summary>
	/// ViewData for customized view type path
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class CustomizedViewTypePathViewData : ViewData {
		/// <summary>
		/// UUID from view type path
		/// </summary>
		[DataMember]
		public Guid PathUuid { get; set; }
	
		/// <summary>
		/// UUID from customized view type path
		/// </summary>
		[DataMember]
		public Guid CustomizedPathUuid { get; set; }

		/// <summary>
		/// customized view type paths from customized view type path
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CustomizedViewTypePathViewData> CustomizedViewTypePaths { get; set; }
	}

	/// <summary>
	/// ViewData for view type property selection with calculated Properties
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class ViewTypePropertySelectionViewData : ViewData {
		/// <summary>
		/// Name of the view type
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	
		/// <summary>
		/// Type of the view type: entity view type OR query view type
		/// </summary>
		[DataMember]
		public string Type { get; set; }
	
		/// <summary>
		/// The Full Name of the Entity Type the view type is Based on
		/// </summary>
		[DataMember]
		public string FullyQualifiedName { get; set; }
	
		/// <summary>
		/// UUID from view type
		/// </summary>
		[DataMember]
		public Guid ViewUuid { get; set; }

		/// <summary>
		/// properties from view type property selection with scalar, calculated properties and paths
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ViewTypePropertyViewData> ViewTypeProperties { get; set; }
	
		/// <summary>
		/// The name of the context element of this property selection. It sits beside
		/// ContextElementSemanticName, and the two are separate members, so filling one leaves the
		/// other unset. The member name on the wire is the property name, so renaming it changes
		/// the contract.
		/// </summary>
		[DataMember]
		public string ContextElementName { get; set; }
	
		/// <summary>
		/// The Context Elements Semantic Name
		/// </summary>
		[DataMember]
		public string ContextElementSemanticName { get; set; }

		/// <summary>
		/// paths from view type property selection
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ViewTypePathViewData> ViewTypePaths { get; set; }

		/// <summary>
		/// entity type layout LocalizationKey
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }

		/// <summary>
		/// the sql filter fragments of this view type
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<CoreViewDatas.SqlFilterFragmentViewData> SqlFilterFragments { get; set; }
	}

	/// <summary>
	/// ViewData for view type property
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class ViewTypePropertyViewData: ViewData {
		/// <summary>
		/// Name of the view type property
		/// </summary>
		[DataMember]
		public string PropertyName { get; set; }
	
		/// <summary>
		/// UUID from view type property
		/// </summary>
		[DataMember]
		public Guid? AttributeUuid { get; set; }
	
		/// <summary>
		/// kind of this view type property
		/// </summary>
		[DataMember]
		public ViewAttributeKind PropertyKind { get; set; }
	
		/// <summary>
		/// The possible values for this property
		/// </summary>
		[DataMember]
		public List<string> AcceptedValues { get; set; }
	
		/// <summary>
		/// Type kind of the view type property
		/// </summary>
		[DataMember]
		public string PropertyTypeKind { get; set; }
	
		/// <summary>
		/// Type of the view type property
		/// </summary>
		[DataMember]
		public string PropertyType { get; set; }

		/// <summary>
		/// attribute LocalizationKey
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }

		/// <summary>
		/// True when this view type property is a table key property
		/// </summary>
		[DataMember]
		public bool IsTableKeyProperty { get; set; }

		/// <summary>
		/// Value type of the calculated property is used to create calculated column(read only) in filter grid else null.
		/// </summary>
		[DataMember]
		public string CalculatedPropertyFullTypeName { get; set; }

		/// <summary>
		/// The description of the property which can be shown as tooltip
		/// </summary>
		[DataMember]
		public string PropertyDescription { get; set; }
	}

	/// <summary>
	/// ViewData for view type path
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class ViewTypePathViewData : ViewData {
		/// <summary>
		/// UUID from view type path
		/// </summary>
		[DataMember]
		public Guid PathUuid { get; set; }
	
		/// <summary>
		/// The navigation property this view type path follows, as a single string. It is separate
		/// from NavigationPath further down, and both are sent, so code that builds one should keep
		/// the other consistent. Paths nest through ViewTypePaths, so each path in the tree carries
		/// its own NavigationProperty.
		/// </summary>
		[DataMember]
		public string NavigationProperty { get; set; }
	
		/// <summary>
		/// The Full Name of the Entity Type of the target element of this view type path
		/// </summary>
		[DataMember]
		public string TargetElementFullName { get; set; }

		/// <summary>
		/// view type properties of this view type path
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ViewTypePropertyViewData> ViewTypeProperties { get; set; }
	
		/// <summary>
		/// the Target Element Name of this view type path
		/// </summary>
		[DataMember]
		public string TargetElementName { get; set; }
	
		/// <summary>
		/// The Target Element Semantic Name of this view type path
		/// </summary>
		[DataMember]
		public string TargetElementSemanticName { get; set; }
	
		/// <summary>
		/// The navigation path of this view type path, as a string. It is serialized on its own,
		/// apart from NavigationProperty, and no value is derived from the other here. A null value
		/// arrives as nil. Renaming the member changes the serialized contract.
		/// </summary>
		[DataMember]
		public string NavigationPath { get; set; }

		/// <summary>
		/// child view type paths of this view type path
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ViewTypePathViewData> ViewTypePaths { get; set; }

		/// <summary>
		/// view type path LocalizationKey
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }

		/// <summary>
		/// view type path JoinDescription
		/// </summary>
		[DataMember]
		public string JoinDescription { get; set; }
	}

	/// <summary>
	/// ViewData for Customized View Type Settings
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class CustomizedViewTypeSettingsViewData : ViewData {
		/// <summary>
		/// The UUID of the CustomizedViewTypeUuid.
		/// </summary>
		[DataMember]
		public string CustomizedViewTypeUuid { get; set; }
	
		/// <summary>
		/// Holds the Grid Settings
		/// </summary>
		[DataMember]
		public string GridSettings { get; set; }

		/// <summary>
		/// Holds the Grid Settings for mobile devices
		/// </summary>
		[DataMember]
		public string GridSettingsMobile { get; set; }
	}

	/// <summary>
	/// ViewData for Available Customized View Types
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class AvailableCustomizedViewTypesData : ViewData {
		/// <summary>
		/// Available Customized View Type Hierarchy
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<AvailableCustomizedViewTypeData> AvailableCustomizedViewTypes { get; set; }

		/// <summary>
		/// Available Query instances of query view types
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<AvailableQueryInstanceData> AvailableQueryInstances { get; set; }
	
		/// <summary>
		/// The Name of the Context Element
		/// </summary>
		[DataMember]
		public string ContextElementName { get; set; }
	
		/// <summary>
		/// The Context Element Id
		/// </summary>
		[DataMember]
		public EntityId ContextElementId { get; set; }
	}

	/// <summary>
	/// View Data for an Available Customized View Type
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class AvailableCustomizedViewTypeData : ViewData {

		/// <summary>
		/// Holds Name of the View
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	}

	/// <summary>
	/// A ViewData for Query Instances
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class AvailableQueryInstanceData : ViewData {
		/// <summary>
		/// Holds Name of the Query Instance
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	}

	/// <summary>
	/// View Data for a Customized View Type COntext
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class CustomizedViewTypeContextViewData : ViewData {

		/// <summary>
		/// Shows if the context element is hierarchical or not
		/// </summary>
		[DataMember]
		public bool Hierarchical { get; set; }
	
		/// <summary>
		/// True for the source context element and false for the target context element
		/// </summary>
		[DataMember]
		public bool IsSource { get; set; }
	
		/// <summary>
		/// The name of the context element
		/// </summary>
		[DataMember]
		public string ContextElementName { get; set; }
	
		/// <summary>
		/// The Name of the StereoType
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
	
		/// <summary>
		/// The context element id
		/// </summary>
		[DataMember]
		public EntityId ContextElementId { get; set; }
	
		/// <summary>
		/// The StereoType Id
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
	
		/// <summary>
		/// The Position of the context element in the Impact Analysis View
		/// </summary>
		[DataMember]
		public long Position { get; set; }
	
		/// <summary>
		/// The id of the ElementPosition object to determine the column in the sorting dialog
		/// </summary>
		[DataMember]
		public EntityId ElementPositionId { get; set; }
	
		/// <summary>
		/// The context name of the element, as a plain string. It is separate from
		/// ContextElementName in this class, and both members are serialized, so setting one does
		/// not fill the other. Without an explicit DataMember Name, the property name is the member
		/// name on the wire.
		/// </summary>
		[DataMember]
		public string ElementContextName { get; set; }
	}

	/// <summary>
	/// A ViewData for the QueryAvailableViewsCommand response
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class QueryAvailableViewsResultData : ViewData {
		/// <summary>
		/// Available Customized View Type Hierarchy
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<AvailableCustomizedViewTypesData> EntitiesWithViews { get; set; }
	}

	/// <summary>
	/// A ViewData for Grid Filter Columns
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class GridColumnFilterViewData : ViewData {
	}

	/// <summary>
	/// A ViewData for Grid Filter
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TreeQueryComponent/TreeQueryViewDatas")]
	public class GridFilterViewData : ViewData {
		/// <summary>
		/// The Column Filters for each column in a grid
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<GridColumnFilterViewData> ColumnFilters { get; set; }
	
		/// <summary>
		/// True when this filters filter bar should be visible otherwise false - This field can be changed when the user closes the filter by using the keyboard shortcut (CTRL+Q) OR the filter context menu entry - This field will NOT be changed per default
		/// </summary>
		[DataMember]
		public bool IsFilterBarVisible { get; set; }
	}
}
#pragma warning restore 1591
