/*
 * Layout and display data for a persona scenario node: the nested
 * PersonaScenarioNodePersonaScenarioViewData, an optional stereotype colour, ZIndex, an IsExpanded
 * flag, the compartment heights as a string, the bounds, a stereotype id and an IntermediaryId.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaScenarioNodeViewData : ViewData
  {
    [DataMember()]
    public PersonaScenarioNodePersonaScenarioViewData PersonaScenario {
      get; set;
    }
    /// <summary>
    /// Because this is nullable, null means no value is set, and zero still counts as a set value.
    /// </summary>
    [DataMember()]
    public long? StereoTypeCustomColor { get; set; }
    [DataMember()]
    public long ZIndex { get; set; }
    [DataMember()]
    public bool IsExpanded { get; set; }
    [DataMember()]
    public string RelativeCompartmentHeightsAsString { get; set; }
    [DataMember()]
    public double Width { get; set; }
    [DataMember()]
    public double X { get; set; }
    [DataMember()]
    public double Y { get; set; }
    [DataMember()]
    public double Height { get; set; }
    [DataMember()]
    public EntityId StereoTypeId { get; set; }
    [DataMember()]
    public string IntermediaryId { get; set; }
  }
}
