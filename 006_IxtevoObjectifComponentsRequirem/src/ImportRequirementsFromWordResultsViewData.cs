/*
 * Holds the per-item results of importing requirements from a Word document as a collection of
 * child views. Results stays null until a caller assigns it.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	
	[DataContract(
		Namespace = "http://Ixtevo.example/Objectif/Components/RequirementComponent/RequirementViewDatas")]
	public class ImportRequirementsFromWordResultsViewData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<ImportRequirementsFromWordResultViewData> Results { get; set; }
	}
}
