namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


/// <summary>
/// Semantic side of an extends link, holding the model ids of both classes rather than geometry.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
public class ClassDiagramClassExtendsRelationshipLinkSemanticViewData : ViewData
{
	#region Properties

	[DataMember]
	public string StereoTypeName { get; set; }

	/// <summary>
	/// ViewData Id of the extending class
	/// </summary>
	[DataMember]
	public EntityId ExtendingClassId { get; set; }

	/// <summary>
	/// ViewData Id of the extended class
	/// </summary>
	[DataMember]
	public EntityId ExtendedClassId { get; set; }

	/// <summary>
	/// Id of the extension point the extending class attaches to.
	/// </summary>
	[DataMember]
	public EntityId ClassExtensionPointId { get; set; }

	[DataMember]
	public EntityId StereoTypeId { get; set; }

	/// <summary>
	/// When true, the link is marked as query only.
	/// </summary>
	[DataMember]
	public bool IsQueryOnly { get; set; }

	#endregion
}
}
