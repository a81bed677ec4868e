/*
 * Carries a single identifier string for a diagram view data; this is the only member the class
 * declares.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
	public class DiagramTypeInformationViewData : ViewData
	{
		[DataMember]
		public string DiagramViewDataId { get; set; }
	}
}
