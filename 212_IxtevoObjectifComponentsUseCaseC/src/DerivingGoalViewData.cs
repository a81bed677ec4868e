using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// The goal a use case is derived from: its id, name and stereotype.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class DerivingGoalViewData : ViewData
  {
    [DataMember]
    public EntityId GoalId { get; set; }

    [DataMember]
    public string GoalName { get; set; }

    [DataMember]
    public string GoalStereoTypeName { get; set; }

    [DataMember]
    public EntityId GoalStereoTypeId { get; set; }

    [DataMember]
    public string GoalStereoTypeHierarchy { get; set; }
    [DataMember]
    public EntityId UseCaseId { get; set; }
  }
}
