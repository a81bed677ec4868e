namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This view data contains parameter properties.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ParameterViewData : ViewData
	{
		/// <summary>
		/// TypeTechnicalName
		/// </summary>
		[DataMember]
		public string TypeTechnicalName { get; set; }
		/// <summary>
		/// TypeId
		/// </summary>
		[DataMember]
		public EntityId TypeId { get; set; }
	}
}
