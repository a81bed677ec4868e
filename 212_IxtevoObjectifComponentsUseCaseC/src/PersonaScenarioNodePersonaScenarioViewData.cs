/*
 * Persona scenario fields that a diagram node shows: the description, the name, the stereotype id
 * and name, and the IsQueryOnly flag, all sent as one data contract.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioNodePersonaScenarioViewData : ViewData
  {
    [DataMember]
    public string Description { get; set; }
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public EntityId StereoTypeId { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    /// <summary>
    /// If the incoming data leaves this out, it is false.
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }
}
