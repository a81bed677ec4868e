using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// This view data contains information about a nested properties collection
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormJoinViewData : ViewData
	{
		#region public ViewDataCollection<FormPropertyViewData> FormProperties

		/// <summary>
		/// Gets the collection of nested Properties
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormPropertyViewData> FormProperties { get; set; }

		#endregion

		#region public string NavigationProperty

		/// <summary>
		/// Gets the fully qualified name of the navigation property
		/// </summary>
		[DataMember]
		public string NavigationProperty { get; set; }

		#endregion

		#region public System.String TargetElementName

		/// <summary>
		/// Gets the name of the type of element at the end of the relationship (for example SubProcess if the relationship is OwnsSubProcess)
		/// </summary>
		[DataMember]
		public string TargetElementName { get; set; }

		#endregion

		#region public string TargetElementSemanticName

		/// <summary>
		/// Gets the semantic name of the relationship target type
		/// </summary>
		[DataMember]
		public string TargetElementSemanticName { get; set; }

		#endregion

		#region public ViewDataCollection<FormJoinViewData> FormJoins

		/// <summary>
		/// Gets the collection of nested Joins
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<FormJoinViewData> FormJoins { get; set; }

		#endregion

		#region public System.Boolean IsSubsetsProperty

		/// <summary>
		/// Gets a value that indicates if the join property is a <c>Subset</c> relationship.
		/// </summary>
		[DataMember]
		public bool IsSubsetsProperty { get; set; }

		#endregion

		#region public bool HasWrappingStereoType

		/// <summary>
		/// Set when the join target is wrapped by a stereotype.
		/// </summary>
		[DataMember]
		public bool HasWrappingStereoType { get; set; }

		#endregion

		#region public string LocalizationKey

		/// <summary>
		/// Key used to look up the localized caption for this join.
		/// </summary>
		[DataMember]
		public string LocalizationKey { get; set; }

		#endregion

		#region public string TargetElementFullName

		/// <summary>
		/// Qualified counterpart of TargetElementName.
		/// </summary>
		[DataMember]
		public string TargetElementFullName { get; set; }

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

		#region public bool IsElementProperty

		/// <summary>
		/// Marks whether the join property is an element property.
		/// </summary>
		[DataMember]
		public bool IsElementProperty { get; set; }

		#endregion

		#region public string PropertyDescription

		/// <summary>
		/// Description text shown for the join property.
		/// </summary>
		[DataMember]
		public string PropertyDescription { get; set; }

		#endregion
	}
}
