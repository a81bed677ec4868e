namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

/// <summary>
/// Represents a reference to a class diagram
/// </summary>
[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ClassComponent/ClassViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
public class ClassDiagramReferenceViewData:ViewData
{
	#region Properties

	/// <summary>
	/// Stereotype name
	/// </summary>
	[DataMember]
	public string StereoTypeName { get; set; }

	/// <summary>
	/// Stereotype Id
	/// </summary>
	[DataMember]
	public EntityId StereoTypeId { get; set; }

	/// <summary>
	/// Name of the referenced class diagram
	/// </summary>
	[DataMember]
	public string Name { get; set; }

    /// <summary>
    /// Id of the referenced class diagram
    /// </summary>
    [DataMember]
    public EntityId ClassDiagramId { get; set; }

    /// <summary>
    /// Stereotype hierarchy of the referenced diagram as a string; the ViewDataExtension attribute
    /// adds this view to SystemPackageViewData's AdditionalChildren.
    /// </summary>
    [DataMember]
    public string StereoTypeHierarchy { get; set; }

	#endregion
}
}
