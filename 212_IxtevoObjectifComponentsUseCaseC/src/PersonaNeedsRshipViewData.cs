/*
 * One row of a persona's NeedsRships list: the PersonaId and RequirementId, plus the requirement's
 * name and its stereotype id, name and hierarchy string.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class PersonaNeedsRshipViewData : ViewData
  {
    /// <summary>
    /// The hierarchy is carried as one string, and this class does not split or parse it.
    /// </summary>
    [DataMember]
    public string RequirementStereoTypeHierarchy { get; set; }
    [DataMember]
    public EntityId PersonaId { get; set; }
    [DataMember]
    public EntityId RequirementId { get; set; }
    [DataMember]
    public string RequirementName { get; set; }
    [DataMember]
    public EntityId RequirementStereoTypeId { get; set; }
    [DataMember]
    public string RequirementStereoTypeName { get; set; }
  }
}
