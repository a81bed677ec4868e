/*
 * Holds the data for a dialog that imports file products. It carries a description, the element as
 * a child view, the file names, a target id, and two nested dialog datas for choosing an activity
 * port target or a target with a stereotype. FileProductNames is a plain List rather than a
 * ViewDataCollection and has no child view attribute.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class ImportFileProductsDialogViewData : ViewData {
		[DataMember]
		public string FileDescription { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ElementStateViewData Element { get; set; }

		[DataMember]
		public List<string> FileProductNames { get; set; }

		[DataMember]
		public EntityId TargetId { get; set; }

		[DataMember]
		[ViewDataChildView]
		public SelectActivityPortTargetDialogData SelectActivityPortTargetDialog { get; set; }

		[DataMember]
		[ViewDataChildView]
		public SelectTargetAndStereoTypeDialogData SelectTargetAndStereoTypeDialog { get; set; }
	}
}
