using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Diagram data for a needs link: the relationship and its edge label.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class NeedsLinkViewData : ViewData
  {
    [DataMember()]
    public NeedsLinkNeedsRshipViewData NeedsRship {
      get; set;
    }

    /// <summary>
    /// The label type comes from the diagram component's data contracts.
    /// </summary>
    [DataMember()]
    public LinkEdgeLabelViewData LinkEdgeLabelView {
      get; set;
    }
  }
}
