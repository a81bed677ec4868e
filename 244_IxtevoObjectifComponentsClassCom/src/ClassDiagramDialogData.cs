/*
 * Carries the editable fields of a class diagram's dialog: name, description, tab layout, the
 * diagram's context by id and by name, and a nested element state view.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class ClassDiagramDialogData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string DiagramDescription { get; set; }
    [DataMember]
    public string TabPositionSettings { get; set; }
    /// <summary>
    /// Context id and name are sent side by side; this type does nothing to keep them consistent.
    /// </summary>
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId DiagramContextId { get; set; }
    [DataMember]
    public string DiagramContextName { get; set; }
    [DataMember]
    [ViewDataChildView]
    public Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element { get; set; }
  }
}
