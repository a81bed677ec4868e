using System;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// Represents simple property (not part of a collection)
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class QueryPropertyViewData : ViewData, IQueryProperty
	{
		#region public System.String Key

		/// <summary>
		/// Key that identifies this property within its query properties.
		/// </summary>
		[DataMember]
		public string Key { get; set; }

		#endregion

		#region public System.Boolean IsReadOnly

		/// <summary>
		/// When true, the client should not let the user edit this property.
		/// </summary>
		[DataMember]
		public bool IsReadOnly { get; set; }

		#endregion

		#region public object DefaultValue

		/// <summary>
		/// Typed as object, so any value assigned here must be serializable by the data contract
		/// serializer.
		/// </summary>
		[DataMember]
		public object DefaultValue { get; set; }

		#endregion

		#region public LargeTextFormat LargeTextFormat

		/// <summary>
		/// Tells how any large text in Value is formatted.
		/// </summary>
		[DataMember]
		public LargeTextFormat LargeTextFormat { get; set; }

		#endregion

		#region public System.String ValueAsPlainText

		/// <summary>
		/// Plain-text form of Value, for example with large-text formatting removed.
		/// </summary>
		[DataMember]
		public string ValueAsPlainText { get; set; }

		#endregion

		#region public EntityId ContextEntityId

		/// <summary>
		/// Gets the server-side Guid of the Entity to which this property belongs
		/// </summary>
		[DataMember]
		public EntityId ContextEntityId { get; set; }

		#endregion

		#region public System.Object Value

		/// <summary>
		/// Typed as object, so the runtime type must be known to the serializer.
		/// </summary>
		[DataMember]
		public object Value { get; set; }

		#endregion

		#region public string AvailableInStereoTypeId

		/// <summary>
		/// Stereotype id held as a string, unlike the EntityId members in this type.
		/// </summary>
		[DataMember]
		public string AvailableInStereoTypeId { get; set; }

		#endregion

		#region public string RelatedUnitType

		/// <summary>
		/// Unit type that ValueWithRelatedUnit refers to.
		/// </summary>
		[DataMember]
		public string RelatedUnitType { get; set; }

		#endregion

		#region public string ValueWithRelatedUnit

		/// <summary>
		/// Value rendered together with its related unit, as a string.
		/// </summary>
		[DataMember]
		public string ValueWithRelatedUnit { get; set; }

		#endregion

		#region public bool? InitiallyEmptyOrDefault

		/// <summary>
		/// Nullable, so null means the initial state was never determined. That is different from
		/// false.
		/// </summary>
		[DataMember]
		public bool? InitiallyEmptyOrDefault { get; set; }

		#endregion

		#region public EntityId ContextStereoTypeId

		/// <summary>
		/// Stereotype of the context entity that this property belongs to.
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		#endregion

		#region public string ContextStereoTypeHierarchy

		/// <summary>
		/// String-encoded hierarchy that belongs with ContextStereoTypeId.
		/// </summary>
		[DataMember]
		public string ContextStereoTypeHierarchy { get; set; }

		#endregion

		#region public QueryPropertySourceKind PropertySource

		/// <summary>
		/// Gets a value that represents the source of this property, (Search Form, Element or a default create value)
		/// </summary>
		[DataMember]
		public QueryPropertySourceKind PropertySource { get; set; }

		#endregion

		#region public bool IsOwnerProperty

		/// <summary>
		/// Gets or sets a value indicating whether this property is owner property (for example: If the property is BuysParty is Supplier, the the source property is Contract, because Supplier buys form Contract.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is owner property; otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool IsOwnerProperty { get; set; }

		#endregion

		#region public PropertyTypeKind PropertyTypeKind

		/// <summary>
		/// Gets the type kind of this property.
		/// </summary>
		[DataMember]
		public PropertyTypeKind PropertyTypeKind { get; set; }

		#endregion

		#region public bool IsUtc

		/// <summary>
		/// Gets a value indicating the time zone used for the property, if any.
		/// </summary>
		[DataMember]
		public bool IsUtc { get; set; }

		#endregion

		#region public QueryFilterConditionType FilterConditionType

		/// <summary>
		/// Gets the QueryFilterConditionType of this property
		/// </summary>
		/// <remarks>
		/// Used when, out of a relationship collection QueryProperty, a property for the SuperRelationship needs to be deducted
		/// </remarks>
		[DataMember]
		public QueryFilterConditionType FilterConditionType { get; set; }

		#endregion

		#region public string FilterPropertyNavigationPath

		/// <summary>
		/// Gets the property's Qualified navigation property path
		/// </summary>
		[DataMember]
		public string FilterPropertyNavigationPath { get; set; }

		#endregion

		#region public bool RequiresFormNotification

		/// <summary>
		/// Gets or Sets a value indicating whether this property requires form notifications.
		/// </summary>
		[DataMember]
		public bool RequiresFormNotification { get; set; }

		#endregion
	}
}
