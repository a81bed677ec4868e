/*
 * Gives a reduced view of a class diagram as five typed collections of simple nodes and links,
 * plus name, stereotype and an open collection for extra children. The extension attribute names
 * another view data type by its full name together with that type's AdditionalChildren member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackagePreviewWindowData", "AdditionalChildren")]
  public class ClassDiagramSimpleViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassNodeSimpleViewData> SimpleClassNodes { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassAssociationLinkSimpleViewData> SimpleClassAssociationLinks { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassAggregationLinkSimpleViewData> SimpleClassAggregationLinks { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassGeneralisationLinkSimpleViewData> SimpleClassGenLinks { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramClassExtendsRelationshipLinkSimpleViewData> SimpleClassExtendsRelLinks { get; set; }
    /// <summary>
    /// Typed as the base ViewData, this collection can hold view data of any derived type, which
    /// the serializer only handles for types it knows.
    /// </summary>
    [DataMember]
    [ViewDataChildViewExtensionCollection]
    public ViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalChildren { get; set; }
  }
}
