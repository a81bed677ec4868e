namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
	using System.Runtime.Serialization;

	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This class represents a view data for the 'ClassAssociationLinkSingleSemantic' entity.
	/// </summary>
	[DataContract(Namespace="http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
	public class ClassAssociationLinkSingleSemanticViewData : ViewData
	{
		/// <summary>
		/// AssociationName
		/// </summary>
		[DataMember]
		public string AssociationName { get; set; }
		/// <summary>
		/// StereoTypeName
		/// </summary>
		[DataMember]
		public string StereoTypeName { get; set; }
		/// <summary>
		/// ParentId
		/// </summary>
		[DataMember]
		public EntityId ParentId { get; set; }
		/// <summary>
		/// FirstClassId
		/// </summary>
		[DataMember]
		public EntityId FirstClassId { get; set; }
		/// <summary>
		/// SecondClassId
		/// </summary>
		[DataMember]
		public EntityId SecondClassId { get; set; }
		/// <summary>
		/// StereoTypeId
		/// </summary>
		[DataMember]
		public EntityId StereoTypeId { get; set; }
		/// <summary>
		/// FirstCardinality
		/// </summary>
		[DataMember]
		public string FirstCardinality { get; set; }
		/// <summary>
		/// SecondCardinality
		/// </summary>
		[DataMember]
		public string SecondCardinality { get; set; }
		/// <summary>
		/// FirstRoleName
		/// </summary>
		[DataMember]
		public string FirstRoleName { get; set; }
		/// <summary>
		/// SecondRoleName
		/// </summary>
		[DataMember]
		public string SecondRoleName { get; set; }
		/// <summary>
		/// FirstPropertyId
		/// </summary>
		[DataMember]
		public EntityId FirstPropertyId { get; set; }
		/// <summary>
		/// SecondPropertyId
		/// </summary>
		[DataMember]
		public EntityId SecondPropertyId { get; set; }
		/// <summary>
		/// FirstAttributeId
		/// </summary>
		[DataMember]
		public EntityId FirstAttributeId { get; set; }
		/// <summary>
		/// SecondAttributeId
		/// </summary>
		[DataMember]
		public EntityId SecondAttributeId { get; set; }
		/// <summary>
		/// IsQueryOnly
		/// </summary>
		[DataMember]
		public bool IsQueryOnly { get; set; }
	}
}
