/*
 * Persona fields that a diagram node shows: the name, the photo bytes, the category, the
 * stereotype id and name, and IsQueryOnly.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaNodePersonaViewData : ViewData
  {
    [DataMember]
    public string PersonaName { get; set; }
    /// <summary>
    /// The whole byte array is serialized with every node that carries it.
    /// </summary>
    [DataMember]
    public byte[] Photo { get; set; }
    [DataMember]
    public string Category { get; set; }
    [DataMember]
    public EntityId StereoTypeId { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }
}
