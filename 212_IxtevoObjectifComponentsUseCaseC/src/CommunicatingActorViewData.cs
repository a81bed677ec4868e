/*
 * Describes one actor as a serializable row: its id and name, plus its stereotype id, its
 * stereotype name and a StereoTypeHierarchy string.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class CommunicatingActorViewData : ViewData
  {
    /// <summary>
    /// The hierarchy is kept as one string, and this class does not parse it.
    /// </summary>
    [DataMember]
    public string StereoTypeHierarchy { get; set; }
    [DataMember]
    public EntityId ActorId { get; set; }
    [DataMember]
    public string ActorName { get; set; }
    [DataMember]
    public EntityId StereoTypeId { get; set; }
    [DataMember]
    public string StereoTypeName { get; set; }
  }
}
