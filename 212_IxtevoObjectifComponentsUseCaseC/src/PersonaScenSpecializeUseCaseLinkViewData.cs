using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Diagram data for a persona scenario specialization link: the relationship and its label.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenSpecializeUseCaseLinkViewData : ViewData
  {
    /// <summary>
    /// The property name is the data member name on the wire, so renaming it breaks the contract.
    /// </summary>
    [DataMember()]
    public PersonaScenSpecializeUseCaseLinkSemanticViewData PersonaScenSpecializeUseCaseRshp {
      get; set;
    }

    [DataMember()]
    public LinkEdgeLabelViewData LinkEdgeLabelView {
      get; set;
    }
  }
}
