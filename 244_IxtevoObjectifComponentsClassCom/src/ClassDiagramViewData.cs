/*
 * Represents a class diagram by name, stereotype id, name and hierarchy, a nested current element
 * state view and a LazyViewDataCollection of extra children.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
  [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
  public class ClassDiagramViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    [DataMember]
    public string StereoTypeHierarchy { get; set; }
    [DataMember]
    [LazyViewDataChildViewExtensionCollection]
    public LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildren { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.CurrentElementStateViewData CurrentElementStateView { get; set; }
  }
}
