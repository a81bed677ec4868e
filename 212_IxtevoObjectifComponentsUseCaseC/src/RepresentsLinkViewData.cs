using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Diagram data for a represents link: the relationship plus the label drawn on its edge.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class RepresentsLinkViewData : ViewData
  {
    [DataMember()]
    public RepresentsLinkRepresentsRshipViewData RepresentsRship {
      get; set;
    }

    /// <summary>
    /// The edge label type comes from the diagram component, so that namespace must be known to the
    /// serializer.
    /// </summary>
    [DataMember()]
    public LinkEdgeLabelViewData LinkEdgeLabelView {
      get; set;
    }
  }
}
