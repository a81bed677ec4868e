using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Diagram node that carries the persona scenario it shows.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioNodeViewData : ViewData
  {
    /// <summary>
    /// May be null after deserialization if the sender left it unset.
    /// </summary>
    [DataMember()]
    public PersonaScenarioNodePersonaScenarioViewData PersonaScenario {
      get; set;
    }
  }
}
