using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// This view data contains information about a property defined in a Form(Layout)
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormPropertyViewData : ViewData
	{
		#region public System.String PropertyName

		/// <summary>
		/// Gets the name of this property
		/// </summary>
		/// <remarks>Set in FormsService</remarks>
		[DataMember]
		public string PropertyName { get; set; }

		#endregion

		#region public string PropertyType

		/// <summary>
		/// Gets the PropertyTypeKind of this form property
		/// </summary>
		/// <remarks>Set in FormsService</remarks>
		[DataMember]
		public string PropertyType { get; set; }

		#endregion

		#region public bool? ContextIsSource

		/// <summary>
		/// Gets a value that indicates if the context element is a source element of the relationship.
		/// </summary>
		/// <remarks>Set in FormsService</remarks>
		[DataMember]
		public bool? ContextIsSource { get; set; }

		#endregion

		#region public string RelationshipType

		/// <summary>
		/// Gets or sets a value that represents the metaclass of relationship type (if any).
		/// </summary>
		[DataMember]
		public string RelationshipType { get; set; }

		#endregion

		#region public string RelationshipStereoType

		/// <summary>
		/// Stereotype of the relationship, used alongside RelationshipType.
		/// </summary>
		[DataMember]
		public string RelationshipStereoType { get; set; }

		#endregion

		#region public ByteArrayFormat ByteArrayFormat

		/// <summary>
		/// Gets or sets the property's byte array format
		/// </summary>
		[DataMember]
		public ByteArrayFormat ByteArrayFormat { get; set; }

		#endregion

		#region public LargeTextFormat LargeTextFormat

		/// <summary>
		/// Gets or sets the property's large text format
		/// </summary>
		[DataMember]
		public LargeTextFormat LargeTextFormat { get; set; }

		#endregion

		#region public string LocalizationKey

		/// <summary>
		/// Key used to look up the localized caption for this property.
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }

		#endregion

		#region public bool IsArtifactRelationship

		/// <summary>
		/// Gets a value that indicates if the property is an <c>Artifact</c> relationship.
		/// </summary>
		/// <remarks>
		/// Set in the FormsService
		/// </remarks>
		[DataMember]
		public bool IsArtifactRelationship { get; set; }

		#endregion

		#region public bool IsOrderedRelationship

		/// <summary>
		/// Gets a value that indicates if the property is an <c>ordered</c> relationship.
		/// </summary>
		/// <remarks>
		/// Set in the FormsService
		/// </remarks>
		[DataMember]
		public bool IsOrderedRelationship { get; set; }

		#endregion

		#region public bool IsReadOnly

		/// <summary>
		/// Gets a value indicating whether the property is readonly
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is readonly; otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool IsReadOnly { get; set; }

		#endregion

		#region public QueryEnumPropertyViewData EnumProperty

		/// <summary>
		/// Gets the data object that represents the property.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public QueryEnumPropertyViewData EnumProperty { get; set; }


		#endregion

		#region public string PropertyDescription

		/// <summary>
		/// Description text shown for the property.
		/// </summary>
		[DataMember]
		public string PropertyDescription { get; set; }

		#endregion

		#region public Dictionary<string, string> RelationshipTargetTypes

		/// <summary>
		/// Requires dictionary support on both endpoints, because Dictionary is serialized as a
		/// key/value collection.
		/// </summary>
		[DataMember]
		public System.Collections.Generic.Dictionary<string, string> RelationshipTargetTypes { get; set; }

		#endregion

		#region public bool IsCollectionProperty

		/// <summary>
		/// Distinguishes collection properties from single-valued properties.
		/// </summary>
		[DataMember]
		public bool IsCollectionProperty { get; set; }

		#endregion

		#region public bool CanRelationshipBeSourceOrTarget

		/// <summary>
		/// Marks whether the relationship can be used in either direction, as source or as target.
		/// </summary>
		[DataMember]
		public bool CanRelationshipBeSourceOrTarget { get; set; }

		#endregion
	}
}
