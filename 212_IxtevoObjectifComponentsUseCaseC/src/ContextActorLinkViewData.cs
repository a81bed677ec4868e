using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Diagram data for a context actor link: the relationship and its edge label.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class ContextActorLinkViewData : ViewData
  {
    [DataMember()]
    public ContextActorRelationshipViewData ContextActorRelationship {
      get; set;
    }

    /// <summary>
    /// Edge label data is shared with the other link view data types in this namespace.
    /// </summary>
    [DataMember()]
    public LinkEdgeLabelViewData LinkEdgeLabelView {
      get; set;
    }
  }
}
