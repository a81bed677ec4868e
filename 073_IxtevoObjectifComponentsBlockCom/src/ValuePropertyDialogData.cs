/*
 * Backs the edit dialog of a value property: the default value as text, name and description, the
 * stereotype and value type each as a display name plus EntityId, an ElementViewData child view,
 * and tab layout text. It has the same members as BlockValueTypePropertyDialogData plus
 * DefaultValue.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
	[System.Runtime.Serialization.DataContractAttribute(Namespace="http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
	public class ValuePropertyDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
	{
		/// <summary>
		/// DefaultValue is free text, and nothing here checks it against the type named by
		/// BlockValueTypeId.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DefaultValue { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string StereoTypeName { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId BlockValueTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string BlockValueTypeName { get; set; }

		/// <summary>
		/// Element is the nested element data, flagged as a child view, and it is null if the
		/// sender leaves it out.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData Element { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description { get; set; }

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TabPositionSettings { get; set; }
	}
}
