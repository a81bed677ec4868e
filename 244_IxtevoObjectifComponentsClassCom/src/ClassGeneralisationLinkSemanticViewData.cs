namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	/// <summary>
	/// This class represents a view data for the 'ClassGeneralisationLinkSemantic' entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassGeneralisationLinkSemanticViewData : ViewData
	{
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
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// AccessType
		/// </summary>
		[DataMember]
		public AccessRight AccessType { get; set; }
		/// <summary>
		/// Virtual
		/// </summary>
		[DataMember]
		public long Virtual { get; set; }
		/// <summary>
		/// IsImplementsRelationship
		/// </summary>
		[DataMember]
		public bool IsImplementsRelationship { get; set; }
		/// <summary>
		/// IsQueryOnly
		/// </summary>
		[DataMember]
		public bool IsQueryOnly { get; set; }
		/// <summary>
		/// SubClassId
		/// </summary>
		[DataMember]
		public EntityId SubClassId { get; set; }
		/// <summary>
		/// SuperClassId
		/// </summary>
		[DataMember]
		public EntityId SuperClassId { get; set; }
	}
}
