namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	/// <summary>
	/// This class represents a view data (displayed on dialog tab) for the method entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassNodeMethodViewData : ViewData
	{
		/// <summary>
		/// Signature
		/// </summary>
		[DataMember]
		public string Signature { get; set; }
		/// <summary>
		/// ReturnTypeName
		/// </summary>
		[DataMember]
		public string ReturnTypeName { get; set; }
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
		/// ReturnTypeId
		/// </summary>
		[DataMember]
		public EntityId ReturnTypeId { get; set; }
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
		/// <summary>
		/// Kind
		/// </summary>
		[DataMember]
		public MethodKind Kind { get; set; }
	}
}
