using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Diagram data for a persona scenario link: the relationship and its edge label.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioLinkViewData : ViewData
  {
    /// <summary>
    /// The member name PersonaScenarioRshp becomes the serialized name, so renaming it breaks
    /// existing clients.
    /// </summary>
    [DataMember()]
    public PersonaScenarioLinkSemanticViewData PersonaScenarioRshp {
      get; set;
    }

    [DataMember()]
    public LinkEdgeLabelViewData LinkEdgeLabelView {
      get; set;
    }
  }
}
