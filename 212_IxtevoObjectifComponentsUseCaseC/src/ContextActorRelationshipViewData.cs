/*
 * Flat, serializable summary of a context actor relationship: its name, caption, stereotype id and
 * name, the ServerElementId and ActorId it refers to, and IsQueryOnly.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class ContextActorRelationshipViewData : ViewData
  {
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    public string Caption { get; set; }
    [DataMember]
    public EntityId StereoTypeId { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public EntityId ServerElementId { get; set; }
    [DataMember]
    public EntityId ActorId { get; set; }
    /// <summary>
    /// If the incoming data leaves this bool out, it stays false.
    /// </summary>
    [DataMember]
    public bool IsQueryOnly { get; set; }
  }
}
