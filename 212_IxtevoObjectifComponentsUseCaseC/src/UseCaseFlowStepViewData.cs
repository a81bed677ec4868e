/*
 * One step of a use case flow: a Guid IntermediaryId, a name, a description, and two long values,
 * StepNumber and Position.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseFlowStepViewData : ViewData
  {
    [DataMember]
    public Guid IntermediaryId { get; set; }
    [DataMember]
    public string Description { get; set; }
    [DataMember]
    public string Name { get; set; }
    /// <summary>
    /// StepNumber and Position are separate values, and nothing here keeps them equal or checks
    /// their range.
    /// </summary>
    [DataMember]
    public long StepNumber { get; set; }
    [DataMember]
    public long Position { get; set; }
  }
}
