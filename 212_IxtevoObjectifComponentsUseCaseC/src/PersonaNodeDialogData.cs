/*
 * Dialog payload for a persona diagram node: the nested PersonaDialogData plus the node's ZIndex,
 * position and size.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaNodeDialogData : ViewData
  {
    [DataMember()]
    public PersonaDialogData SemanticElement {
      get; set;
    }
    /// <summary>
    /// None of the geometry values is range-checked here, so zero or negative sizes pass through
    /// unchanged.
    /// </summary>
    [DataMember()]
    public long ZIndex { get; set; }
    [DataMember()]
    public double Width { get; set; }
    [DataMember()]
    public double X { get; set; }
    [DataMember()]
    public double Y { get; set; }
    [DataMember()]
    public double Height { get; set; }
  }
}
