using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	/// <summary>
	///  View data for Entity <c>Ixtevo.Objectif.CopyElementsManagement.Model.SelectOrganizationOrProjectDialog</c>.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class SelectOrganizationOrProjectDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{

		#region Members, Properties and Events

		/// <summary>
		/// Root of the organization tree shown in the dialog. Child organizations and projects hang
		/// below it recursively, so the whole selectable tree is sent in this one property.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public SelectOrganizationOrProjectOrganizationViewData TopmostOrganization { get; set; }

		/// <summary> Specifies the entity which should be selected </summary>
		[DataMember]
		public EntityId PreloadedEntityId { get; set; }

		/// <summary> <b>If true, the reset function should be disabled due to the fact that it is not allowed to select no value.</b> </summary>
		[DataMember]
		public System.Boolean IsResetDisabled { get; set; }

		#endregion


		#region Behavior

		#endregion

	}

}
