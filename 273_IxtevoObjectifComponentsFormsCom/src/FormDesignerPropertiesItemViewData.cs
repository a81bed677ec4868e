using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// One editable designer property. Value and the two default-value members are typed as object,
	/// so whatever is assigned to them must be a type the data contract serializer knows about.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class FormDesignerPropertiesItemViewData : ViewData
	{
		#region public System.String TypeName

		/// <summary>
		/// Gets or sets TypeName for this prop item view data
		/// </summary>
		[DataMember]
		public String TypeName { get; set; }

		#endregion

		#region public System.String BoundPropertyName

		/// <summary>
		/// Gets or sets the binding path as a string
		/// </summary>
		[DataMember]
		public String BoundPropertyName { get; set; }

		#endregion

		#region public System.String Name

		/// <summary>
		/// Gets or sets Name
		/// </summary>
		[DataMember]
		public String Name { get; set; }

		#endregion

		#region public System.String ValueAsString

		/// <summary>
		/// Gets or sets ValueAsString
		/// </summary>
		[DataMember]
		public String ValueAsString { get; set; }

		#endregion

		#region public System.Object Value

		/// <summary>
		/// Gets or sets Value
		/// </summary>
		[DataMember]
		public object Value { get; set; }

		#endregion

		#region public List<string> AcceptedTypes

		/// <summary>
		/// Gets or sets the accepted entity types
		/// </summary>
		[DataMember]
		public List<string> AcceptedTypes { get; set; }

		#endregion

		#region public System.Boolean AvailableInContext

		/// <summary>
		/// Gets or sets a value that indicates if the item is available in the context
		/// </summary>
		[DataMember]
		public bool AvailableInContext { get; set; }

		#endregion

		#region public ViewDataCollection<LocalizationViewData> Localizations

		/// <summary>
		/// Gets the collection of <see cref="LocalizationViewData"/> objects
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<LocalizationViewData> Localizations { get; set; }

		#endregion

		#region public System.Boolean IsCollectionPropertyItem

		/// <summary>
		/// Gets or sets a value indicating if the item is a collection property item
		/// </summary>
		[DataMember]
		public bool IsCollectionPropertyItem { get; set; }

		#endregion

		#region public string CollectionPropertyItemIdentifier

		/// <summary>
		/// Used for identification between Properties and related properties in the Designer front-end
		/// </summary>
		[DataMember]
		public string CollectionPropertyItemIdentifier { get; set; }

		#endregion

		#region public string CollectionPropertyName

		/// <summary>
		/// Gets or sets the CollectionPropertyName
		/// </summary>
		[DataMember]
		public string CollectionPropertyName { get; set; }

		#endregion

		#region public ViewDataCollection<ConditionViewData> Conditions

		/// <summary>
		/// Gets or sets the collection of conditions
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ConditionViewData> Conditions { get; set; }

		#endregion

		#region public object ConditionsDefaultValue

		/// <summary>
		/// Gets or sets the default value of the Conditions property
		/// </summary>
		[DataMember]
		public object ConditionsDefaultValue { get; set; }

		#endregion

		#region public List<string> RejectedTypeFormats

		/// <summary>
		/// Gets or sets a list of rejected property types formats (for example: int capital e, long &amp; c, string prefix q etc..)
		/// </summary>
		[DataMember]
		public List<string> RejectedTypeFormats { get; set; }

		#endregion

		#region public bool IsEditableProperty

		/// <summary>
		/// Gets or sets a value indicating whether the property is <c>Readwrite</c>
		/// </summary>
		/// <value>
		/// <c>True</c> if the object is editable and <c>False</c> otherwise
		/// </value>
		[DataMember]
		public bool IsEditableProperty { get; set; }

		#endregion

		#region public object BindingDefaultValue

		/// <summary>
		/// Gets the column binding default value
		/// </summary>
		[DataMember]
		public object BindingDefaultValue { get; set; }

		#endregion

		#region public bool IsBindingDefaultValueSet

		/// <summary>
		/// Gets or sets a value indicating whether the binding default value has been set
		/// </summary>
		[DataMember]
		public bool IsBindingDefaultValueSet { get; set; }

		#endregion
	}
}
