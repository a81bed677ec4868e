/*
 * Describes one form that can be chosen, as serializable view data. It gives the form's name, its
 * own stereotype and the context stereotype it applies in, each as a name plus an EntityId. It
 * also carries a default flag and a top-down stereotype hierarchy string.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// The contract namespace is part of the serialized element names, so sender and receiver must
	/// use the same string or these members will not deserialize.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	public class AvailableFormViewData : ViewData
	{
		#region public System.String Name

		/// <summary>
		/// Gets or sets Name
		/// </summary>
		[DataMember]
		public String Name { get; set; }

		#endregion

		#region public System.String StereoTypeName

		[DataMember]
		public String StereoTypeName { get; set; }

		#endregion

		#region public EntityId StereoTypeId

		[DataMember]
		public EntityId StereoTypeId { get; set; }

		#endregion

		#region public System.String ContextStereoTypeName

		[DataMember]
		public String ContextStereoTypeName { get; set; }

		#endregion

		#region public EntityId ContextStereoTypeId

		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		#endregion

		#region public bool IsDefault

		[DataMember]
		public bool IsDefault { get; set; }

		#endregion

		#region public string StereoTypeHierarchy

		/// <summary>
		/// Gets or sets a value that represents the Stereotype hierarchy of the Form (Top-Down)
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		#endregion
	}
}
