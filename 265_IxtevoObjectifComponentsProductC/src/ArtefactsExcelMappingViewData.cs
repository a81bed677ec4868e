/*
 * Carries, as a data contract, the state of mapping artefact properties to Excel columns. It holds
 * the Excel properties, the artefact properties and the pairings between them as three child view
 * collections. It also holds the artefact type name, the workload unit, a default stereotype name
 * for new artefacts and the CSV separator. Only members marked DataMember are serialised.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ProductComponent/ProductViewDatas")]
	public class ArtefactsExcelMappingViewData : RiaFramework.RiaViewData.ViewData {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ExcelPropertyViewData> ExcelPropertyViews { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ArtefactPropertyToExcelColumnViewData> ArtefactPropertyToExcelColumnViews { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ArtefactPropertyViewData> ArtefactPropertyViews { get; set; }

		[DataMember]
		public bool IsMapped { get; set; }

		[DataMember]
		public WorkloadUnit WorkloadUnit { get; set; }

		[DataMember]
		public string ArtefactTypeFullName { get; set; }

		[DataMember]
		public string DefaultStereoTypeForNewArtefactsName { get; set; }

		/// <summary>
		/// This is the only member here marked as a single child view rather than a child view
		/// collection.
		/// </summary>
		[DataMember]
		[ViewDataChildView]
		public ArtefactPropertyViewData StereoTypeArtefactPropertyView { get; set; }

		[DataMember]
		public string CsvSeparator { get; set; }
	}
}
