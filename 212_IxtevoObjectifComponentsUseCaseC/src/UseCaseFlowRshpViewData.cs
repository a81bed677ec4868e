/*
 * Points at one use case flow by two keys: the Guid UseCaseFlowIntermediaryId and the EntityId
 * UseCaseFlowId. If the Guid is not set, it arrives as Guid.Empty.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseFlowRshpViewData : ViewData
  {
    [DataMember]
    public Guid UseCaseFlowIntermediaryId { get; set; }
    [DataMember]
    public EntityId UseCaseFlowId { get; set; }
  }
}
