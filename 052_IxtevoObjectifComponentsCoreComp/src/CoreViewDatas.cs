/*
 * Defines the serializable view data contracts that move core component state between the layers
 * that exchange ViewData: profiles, element states and state machines, variations, activities,
 * dialogs and generic results. Each class derives from ViewData, is a data contract in one shared
 * XML namespace, and exposes only auto-properties tagged as data members, so there is no behavior,
 * validation or shared state here. Parents hold children through ViewDataCollection,
 * LazyViewDataCollection or single child properties, each tagged with a framework attribute,
 * forming trees such as element state, stereotype, initial state and outgoing transitions. No
 * property has an initializer, so every collection and string is null until a caller or the
 * deserializer assigns it.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.RiaFramework.RiaViewData;
	using System.Collections.Generic;
	using global::System.Runtime.Serialization;

	/// <summary>
	/// The contract namespace is part of each type's serialized identity, so changing it on one
	/// side breaks matching with the peer. Under DataContractSerializer, members without an
	/// explicit Order are written base class first and then alphabetically, so ComponentNamespace
	/// comes before IsActive and the Profile collections whatever the declaration order.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProfileComponentViewData : ViewData
	{
		/// <summary>
		/// Only members carrying DataMemberAttribute are serialized; a property added without it
		/// stays local. No Name is given, so the property name is the wire name and renaming it
		/// breaks exchange with peers built against the old name.
		/// </summary>
		[DataMemberAttribute()]
		public System.Boolean IsActive { get; set; }

		/// <summary>
		/// The profile collections identify view types, attributes and command types by string
		/// names, not by EntityId.
		/// </summary>
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<ProfileViewTypeViewData> ProfileViewTypes { get; set; }

		/// <summary>
		/// An attribute entry pairs its own name with the owning view type's full name; the
		/// extension and composition entries use the same ParentViewTypeFullName field, so all
		/// three share one string key.
		/// </summary>
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<ProfileViewAttributeViewData> ProfileViewAttributes { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<ProfileCommandTypeViewData> ProfileCommandTypes { get; set; }

		[DataMemberAttribute()]
		public System.String ComponentNamespace { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<ProfileViewTypeExtensionViewData> ProfileViewTypeExtensions { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<ProfileViewTypeCompositionViewData> ProfileViewTypeCompositions { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProfileViewTypeViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String ViewTypeFullName { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProfileViewAttributeViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String ViewAttributeName { get; set; }

		[DataMemberAttribute()]
		public System.String ParentViewTypeFullName { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProfileCommandTypeViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String CommandTypeFullName { get; set; }

	}

	/// <summary>
	/// Links a parent view type, given by full name, to an extension view type given only by name.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProfileViewTypeExtensionViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String ParentViewTypeFullName { get; set; }

		[DataMemberAttribute()]
		public System.String ExtensionViewTypeName { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProfileViewTypeCompositionViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String ParentViewTypeFullName { get; set; }

		[DataMemberAttribute()]
		public System.String ChildRoleName { get; set; }

	}

	/// <summary>
	/// Pairs the element's StereoTypeId and CurrentState with lists of user properties, inverse
	/// user properties, candidate stereotypes and property types.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ElementStateViewData : ViewData
	{
		[DataMemberAttribute()]
		public EntityId StereoTypeId { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<UserPropertyViewData> UserProperties { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<ElementStateStereoTypeViewData> AvailableStereoTypes { get; set; }

		/// <summary>
		/// Tagged as a single child view rather than a collection, so CurrentState is one
		/// StateViewData or null, never a list.
		/// </summary>
		[DataMemberAttribute()]
		[ViewDataChildViewAttribute()]
		public StateViewData CurrentState { get; set; }

		/// <summary>
		/// RaiseEventId and the two state machine flags are plain values; both flags stay false
		/// unless set.
		/// </summary>
		[DataMemberAttribute()]
		public EntityId RaiseEventId { get; set; }

		[DataMemberAttribute()]
		public System.Boolean ElementHasDefaultStateMachine { get; set; }

		[DataMemberAttribute()]
		public System.Boolean SetDefaultStateMachineInitialState { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<InverseUserPropertyViewData> InverseUserProperties { get; set; }

		[DataMemberAttribute()]
		public System.Boolean CalculatedPropertiesEnabled { get; set; }

		/// <summary>
		/// Property types travel as their own list beside AvailableStereoTypes rather than inside
		/// each ElementStateStereoTypeViewData.
		/// </summary>
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<PropertyTypeViewData> PropertyTypesFromAvailableStereotypes { get; set; }

	}

	/// <summary>
	/// HierarchicalSuperStereoTypeId is a string here, while ElementStateViewData.StereoTypeId is
	/// an EntityId.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ElementStateStereoTypeViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String Name { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewAttribute()]
		public StateViewData InitialState { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<ElementStaticPropertyViewData> StaticProperties { get; set; }

		[DataMemberAttribute()]
		public System.String HierarchicalSuperStereoTypeId { get; set; }

		[DataMemberAttribute()]
		public System.Boolean CalculatedPropertiesForAllInstancesActivated { get; set; }

	}

	/// <summary>
	/// StateMachineId ties the state to its machine; OutgoingTransitions lists each transition
	/// leaving it.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class StateViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String Name { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<TransitionTypeViewData> OutgoingTransitions { get; set; }

		[DataMemberAttribute()]
		public EntityId DefaultEventTypeId { get; set; }

		[DataMemberAttribute()]
		public EntityId StateMachineId { get; set; }

		/// <summary>
		/// DataContractSerializer writes a Byte[] as one base64 string, so every three icon bytes
		/// become four characters; a 3000 byte icon becomes 4000 characters.
		/// </summary>
		[DataMemberAttribute()]
		public System.Byte[] Icon { get; set; }

		[DataMemberAttribute()]
		public System.Int64 Position { get; set; }

	}

	/// <summary>
	/// A transition carries its target state's name, icon, id and position as flat fields instead
	/// of a nested StateViewData, so OutgoingTransitions stay one level deep and cannot recurse
	/// through states.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class TransitionTypeViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String EventTypeName { get; set; }

		[DataMemberAttribute()]
		public EntityId EventTypeId { get; set; }

		[DataMemberAttribute()]
		public System.Byte[] TargetStateIcon { get; set; }

		[DataMemberAttribute()]
		public System.String TargetStateName { get; set; }

		[DataMemberAttribute()]
		public EntityId TargetStateId { get; set; }

		[DataMemberAttribute()]
		public EntityId StateMachineId { get; set; }

		[DataMemberAttribute()]
		public System.Int64 TargetStatePosition { get; set; }

		[DataMemberAttribute()]
		public System.Boolean IsTargetAnyState { get; set; }

	}

	/// <summary>
	/// Holds only the id of the entity whose diagrams are looked up.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class FindDiagramsInfoViewData : ViewData
	{
		[DataMemberAttribute()]
		public EntityId FindDiagramsForEntityId { get; set; }

	}

	/// <summary>
	/// Packages is typed as ViewDataCollection of the base ViewData and tagged as an extension
	/// collection, so it can hold any ViewData subclass; the serializer must resolve each element's
	/// runtime type for it to round-trip.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class RelationshipBrowserViewData : ViewData
	{
		[DataMemberAttribute()]
		[ViewDataChildViewExtensionCollectionAttribute()]
		public ViewDataCollection<ViewData> Packages { get; set; }

		[DataMemberAttribute()]
		public System.String ContextEntityName { get; set; }

		[DataMemberAttribute()]
		public EntityId ContextEntityId { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class QueryRelationshipInformationData : ViewData
	{
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<QueryRelationshipInformationItemData> QueryRelationshipInformationItems { get; set; }

		[DataMemberAttribute()]
		public EntityId ContextEntityId { get; set; }

	}

	/// <summary>
	/// FileSizeInBytes is Int64, so sizes above 2147483647 bytes fit without overflow.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class FileInfoViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String FilePath { get; set; }

		[DataMemberAttribute()]
		public System.String Name { get; set; }

		[DataMemberAttribute()]
		public System.Int64 FileSizeInBytes { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ElementVariationViewData : ViewData
	{
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<VariationAssetViewData> AssignedVariations { get; set; }

	}

	/// <summary>
	/// VariationAssetViewData and VariationConfigurationViewData declare the same three members but
	/// are separate contracts, so one cannot be deserialized as the other and changes to one do not
	/// carry over.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class VariationAssetViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String VariationName { get; set; }

		[DataMemberAttribute()]
		public EntityId VariationId { get; set; }

		[DataMemberAttribute()]
		public System.String VariationPointName { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ElementVariationConfigurationViewData : ViewData
	{
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<VariationConfigurationViewData> ConsumedVariations { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class VariationConfigurationViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String VariationName { get; set; }

		[DataMemberAttribute()]
		public EntityId VariationId { get; set; }

		[DataMemberAttribute()]
		public System.String VariationPointName { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class VariationConfigurationInfoData : ViewData
	{
		[DataMemberAttribute()]
		public System.String Name { get; set; }

	}

	/// <summary>
	/// HasStereoType is declared as a string, not a Boolean, so it carries text.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class QueryRelationshipInformationItemData : ViewData
	{
		[DataMemberAttribute()]
		public System.String ContextCollection { get; set; }

		[DataMemberAttribute()]
		public System.String NavigationProperty { get; set; }

		[DataMemberAttribute()]
		public System.String HasStereoType { get; set; }

	}

	/// <summary>
	/// Holds a revision description and two independent switches, both false unless the sender sets
	/// them.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class RevisionInfoDialogData : ViewData
	{
		[DataMemberAttribute()]
		public System.String Description { get; set; }

		[DataMemberAttribute()]
		public System.Boolean CreateRevisionForUnchangedEntities { get; set; }

		[DataMemberAttribute()]
		public System.Boolean PublishRevision { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ActiveUserViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String EMail { get; set; }

		[DataMemberAttribute()]
		public System.String FullName { get; set; }

		[DataMemberAttribute()]
		public EntityId DatabaseUserId { get; set; }

		[DataMemberAttribute()]
		public System.Boolean IsAdministrator { get; set; }

		[DataMemberAttribute()]
		public ExportImportRights ExportImportRights { get; set; }

		[DataMemberAttribute()]
		public System.Boolean DatabaseUserPasswordHasToBeChangedAtNextLogin { get; set; }

	}

	/// <summary>
	/// AdditionalChildren is a LazyViewDataCollection with the lazy extension attribute, unlike the
	/// plain collection in RelationshipBrowserViewData; its element type is still the base
	/// ViewData.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectProjectElementBrowserViewData : ViewData
	{
		[DataMemberAttribute()]
		[LazyViewDataChildViewExtensionCollectionAttribute()]
		public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

	}

	/// <summary>
	/// This type and SelectElementOrActivityDialogData declare identical members but remain
	/// separate contracts; RootActivities holds CoreActivityViewData trees.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectElementsAndActivitiesDialogData : ViewData
	{
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<CoreActivityViewData> RootActivities { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewExtensionCollectionAttribute()]
		public ViewDataCollection<ViewData> Packages { get; set; }

		[DataMemberAttribute()]
		public EntityId PreloadedEntityId { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectElementOrActivityDialogData : ViewData
	{
		[DataMemberAttribute()]
		[ViewDataChildViewCollectionAttribute()]
		public ViewDataCollection<CoreActivityViewData> RootActivities { get; set; }

		[DataMemberAttribute()]
		[ViewDataChildViewExtensionCollectionAttribute()]
		public ViewDataCollection<ViewData> Packages { get; set; }

		[DataMemberAttribute()]
		public EntityId PreloadedEntityId { get; set; }

	}

	/// <summary>
	/// The compiler joins the two literals into one full type name string passed with the member
	/// name "Activities"; moving the split leaves the value unchanged, but changing any character
	/// does not.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.SelectViewGroupComman" +
		"dItemContextElementProjectViewData", "Activities")]
	public class CoreActivityViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String Name { get; set; }

		[DataMemberAttribute()]
		public System.String StereoTypeName { get; set; }

		[DataMemberAttribute()]
		public EntityId StereoTypeId { get; set; }

		[DataMemberAttribute()]
		public System.String StereoTypeHierarchy { get; set; }

		/// <summary>
		/// ChildActivities holds further CoreActivityViewData, so activities nest to any depth;
		/// this collection is lazy, unlike RootActivities in the dialog types.
		/// </summary>
		[DataMemberAttribute()]
		[LazyViewDataChildViewCollectionAttribute()]
		public LazyViewDataCollection<CoreActivityViewData> ChildActivities { get; set; }

		[DataMemberAttribute()]
		public System.Int64 Position { get; set; }

		[DataMemberAttribute()]
		public System.Boolean IsPublic { get; set; }

		[DataMemberAttribute()]
		public ActivityKind ActivityKind { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class VariationInfoData : ViewData
	{
		[DataMemberAttribute()]
		public System.String Name { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ProductionSnapshotBinaryInfoData : ViewData
	{
		[DataMemberAttribute()]
		public System.String ProductImageId { get; set; }

		[DataMemberAttribute()]
		public System.String WixClientOutputId { get; set; }

		[DataMemberAttribute()]
		public System.String WixServerOutputId { get; set; }

		[DataMemberAttribute()]
		public System.String WixWebClientOutputId { get; set; }

		[DataMemberAttribute()]
		public EntityId SnapshotBinaryEntityId { get; set; }

	}

	/// <summary>
	/// One result type carries a Boolean, Int64, string, string list and DateTime; a sender sets
	/// what it needs and the rest keep false, 0, null, null and DateTime.MinValue.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ResultViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.Boolean BooleanResult { get; set; }

		[DataMemberAttribute()]
		public System.Int64 LongResult { get; set; }

		[DataMemberAttribute()]
		public System.String StringResult { get; set; }

		/// <summary>
		/// Under DataContractSerializer a null list and an empty list serialize differently, so
		/// readers must handle both.
		/// </summary>
		[DataMemberAttribute()]
		public List<System.String> StringListResult { get; set; }

		[DataMemberAttribute()]
		public System.DateTime DateTimeResult { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ElementsToDeleteCountInfoData : ViewData
	{
		[DataMemberAttribute()]
		public System.Int64 Count { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectOrganizationElementDialogData : ViewData
	{
		[DataMemberAttribute()]
		[LazyViewDataChildViewExtensionCollectionAttribute()]
		public LazyViewDataCollection<ViewData> Packages { get; set; }

		[DataMemberAttribute()]
		public EntityId PreloadedEntityId { get; set; }

	}

	/// <summary>
	/// Packages and ResourcePools are lazy extension collections of base ViewData; the id is named
	/// EntityIdToPreload here but PreloadedEntityId in the dialog types, so they serialize under
	/// different element names.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class OrganizationContextViewData : ViewData
	{
		[DataMemberAttribute()]
		[LazyViewDataChildViewExtensionCollectionAttribute()]
		public LazyViewDataCollection<ViewData> Packages { get; set; }

		[DataMemberAttribute()]
		[LazyViewDataChildViewExtensionCollectionAttribute()]
		public LazyViewDataCollection<ViewData> ResourcePools { get; set; }

		[DataMemberAttribute()]
		public EntityId EntityIdToPreload { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class TempFileViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String FilePath { get; set; }

	}

	/// <summary>
	/// Activities is a non-lazy extension collection typed as base ViewData rather than
	/// CoreActivityViewData, so it can hold other ViewData subclasses.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class ActivityContextViewData : ViewData
	{
		[DataMemberAttribute()]
		[ViewDataChildViewExtensionCollectionAttribute()]
		public ViewDataCollection<ViewData> Activities { get; set; }

		[DataMemberAttribute()]
		public EntityId EntityIdToPreload { get; set; }

	}

	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectElementSettingsViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String SettingKey { get; set; }

		[DataMemberAttribute()]
		public EntityId ParentElementId { get; set; }

	}

	/// <summary>
	/// Describes a filter fragment entirely by strings: a condition type name, a builder type full
	/// name and a session context type name; none is checked here.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SqlFilterFragmentViewData : ViewData
	{
		[DataMemberAttribute()]
		public System.String ConditionTypeName { get; set; }

		[DataMemberAttribute()]
		public System.String BuilderTypeFullName { get; set; }

		[DataMemberAttribute()]
		public System.String SessionContextTypeName { get; set; }
	}

	/// <summary>
	/// Declares no members of its own, so its contract carries only what ViewData contributes, yet
	/// its contract name still sets it apart from other types when serialized.
	/// </summary>
	[DataContractAttribute(Namespace="http://Ixtevo.example/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class EntityContextViewData : ViewData
	{
	}

}
