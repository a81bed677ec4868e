using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas
{
	/// <summary>
	/// The ViewDataExtension attributes attach forms as AdditionalChildren of the named package
	/// view data types. The type names are plain strings, so the compiler does not check them and
	/// they must be kept in step by hand.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/FormsComponent/FormsViewDatas")]
	[ViewDataExtension(
		"Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",
		"AdditionalChildren")]
	[ViewDataExtension(
		"Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData",
		"AdditionalChildren")]
	public class FormViewData : ViewData
	{
		#region public System.String Name

		/// <summary>
		/// Gets or sets the name of the view data
		/// </summary>
		[DataMember]
		public string Name { get; set; }

		#endregion

		#region public System.String StereoTypeName

		/// <summary>
		/// This is the display name that belongs with StereoTypeId.
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }

		#endregion

		#region public EntityId StereoTypeId

		/// <summary>
		/// Gets or sets the StereoTypeId of the Form
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		#endregion

		#region public string StereoTypeHierarchy

		/// <summary>
		/// Gets or sets a value that represents the Stereotype hierarchy of the Form (Top-Down)
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		#endregion

		#region public CurrentElementStateViewData CurrentElementStateView

		/// <summary>
		/// This is a child view, so the current element state is serialized together with the form.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public CurrentElementStateViewData CurrentElementStateView { get; set; }

		#endregion

		#region public string ContextStereoTypeName

		/// <summary>
		/// Gets or sets the stereotype name of the Form context
		/// </summary>
		[DataMember]
		public string ContextStereoTypeName { get; set; }

		#endregion

		#region public EntityId ContextStereoTypeId

		/// <summary>
		/// Gets or sets the id of the Form context
		/// </summary>
		[DataMember]
		public EntityId ContextStereoTypeId { get; set; }

		#endregion

		#region public FormExecutionKind FormExecutionKind

		/// <summary>
		/// Gets or sets the <see cref="FormExecutionKind"/> of the form
		/// </summary>
		[DataMember]
		public FormExecutionKind FormExecutionKind { get; set; }

		#endregion
	}
}
