namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This view data contains attribute properties.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassPropertyViewData : ViewData
	{
		/// <summary>
		/// TechnicalName
		/// </summary>
		[DataMember]
		public string TechnicalName { get; set; }
		/// <summary>
		/// TypeTechnicalName
		/// </summary>
		[DataMember]
		public string TypeTechnicalName { get; set; }
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// TypeId
		/// </summary>
		[DataMember]
		public EntityId TypeId { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// Name
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// Position
		/// </summary>
		[DataMember]
		public long Position { get; set; }
		/// <summary>
		/// ElementPositionId
		/// </summary>
		[DataMember]
		public EntityId ElementPositionId { get; set; }
		/// <summary>
		/// StereoTypeHierarchy
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
