/*
 * Gives a light record of one class node: bounds, stacking order, expanded state, stereotype, and
 * the represented class referenced only by ClassId rather than nested.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class ClassNodeSimpleViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public bool IsExpanded { get; set; }
    [DataMember]
    public double Width { get; set; }
    [DataMember]
    public double X { get; set; }
    [DataMember]
    public double Y { get; set; }
    [DataMember]
    public double Height { get; set; }
    [DataMember]
    public long ZIndex { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId ClassId { get; set; }
    /// <summary>
    /// Nullable so that no custom colour can be told apart from any long value, including zero; a
    /// null is serialized as nil, not as 0.
    /// </summary>
    [DataMember]
    public Nullable<long> StereoTypeCustomColor { get; set; }
  }
}
