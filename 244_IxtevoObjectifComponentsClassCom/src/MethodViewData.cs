namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	/// <summary>
	/// This view data contains all method properties.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class MethodViewData : ViewData
	{
		/// <summary>
		/// TechnicalName
		/// </summary>
		[DataMember]
		public string TechnicalName { get; set; }
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// Parameters
		/// </summary>
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ParameterViewData> Parameters { get; set; }
		/// <summary>
		/// Name
		/// </summary>
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		/// Kind
		/// </summary>
		[DataMember]
		public MethodKind Kind { get; set; }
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
		/// IsPartial
		/// </summary>
		[DataMember]
		public bool IsPartial { get; set; }
		/// <summary>
		/// IsPartialDefinition
		/// </summary>
		[DataMember]
		public bool IsPartialDefinition { get; set; }
		/// <summary>
		/// StereoTypeHierarchy
		/// </summary>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
