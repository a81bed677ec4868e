/*
 * Places one class on a class diagram: bounds, stacking order, expanded state, compartment heights
 * packed into a string, stereotype, an intermediary id and a nested child view with the class's
 * own data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class ClassDiagramClassNodeViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public long ZIndex { get; set; }
    [DataMember]
    public bool IsExpanded { get; set; }
    /// <summary>
    /// Compartment heights are relative and kept as a single string; splitting it into individual
    /// values happens outside this type.
    /// </summary>
    [DataMember]
    public string RelativeCompartmentHeightsAsString { get; set; }
    [DataMember]
    public double Width { get; set; }
    [DataMember]
    public double X { get; set; }
    [DataMember]
    public double Y { get; set; }
    [DataMember]
    public double Height { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassNodeClassViewData Class { get; set; }
    [DataMember]
    public string IntermediaryId { get; set; }
  }
}
