/*
 * Carries a class node's bounds and stacking order for a dialog, with the class's own dialog data
 * nested as a child view.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class ClassNodeDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public long ZIndex { get; set; }
    [DataMember]
    public double X { get; set; }
    [DataMember]
    public double Y { get; set; }
    [DataMember]
    public double Width { get; set; }
    [DataMember]
    public double Height { get; set; }
    /// <summary>
    /// The position fields describe the node while SemanticElement carries the class it shows; both
    /// travel together in one object.
    /// </summary>
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDialogData SemanticElement { get; set; }
  }
}
