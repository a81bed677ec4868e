namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This class represents a view data (displayed on dialog tab) for the property entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassNodeAttributeViewData : ViewData
	{
		/// <summary>
		/// TypeName
		/// </summary>
		[DataMember]
		public string TypeName { get; set; }
		/// <summary>
		/// Name
		/// </summary>
		[DataMember]
		public string Name { get; set; }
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
		/// StereoTypeHierarchy
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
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
	}
}
