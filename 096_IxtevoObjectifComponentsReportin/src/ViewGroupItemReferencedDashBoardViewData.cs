/*
 * Carries a referenced dashboard's name, plus its stereotype id, name and hierarchy, as a data
 * contract.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas
{
  /// <summary>
  /// The extension attribute below names its target type as a string, so the compiler does not
  /// check that the name exists.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReportingComponent/ReportingViewDatas")]
	[ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
  public class ViewGroupItemReferencedDashBoardViewData : ViewData
  {
    [DataMember]
    public string Name
    { get; set; }

    [DataMember]
    public string StereoTypeName 
    { get; set; }

    [DataMember]
    public EntityId StereoTypeId 
    { get; set; }

    [DataMember]
    public string StereoTypeHierarchy 
    { get; set; }
  }
}
