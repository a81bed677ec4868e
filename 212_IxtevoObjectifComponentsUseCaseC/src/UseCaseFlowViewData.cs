/*
 * A use case flow held as a tree: its own UseCaseFlowSteps plus AlternativeUseCaseFlows, which are
 * themselves UseCaseFlowViewData items and can nest further.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseFlowViewData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<UseCaseFlowStepViewData> UseCaseFlowSteps {
      get; set;
    }

    [DataMember()]
    public ViewDataCollection<UseCaseFlowViewData> AlternativeUseCaseFlows {
      get; set;
    }
    [DataMember()]
    public Guid IntermediaryId { get; set; }
    /// <summary>
    /// The start and resume steps are each given twice, once by Guid intermediary id and once by
    /// EntityId. The two forms are set separately, and an unset Guid is Guid.Empty.
    /// </summary>
    [DataMember()]
    public Guid StartStepIntermediaryId { get; set; }
    [DataMember()]
    public Guid ResumeStepIntermediaryId { get; set; }
    [DataMember()]
    public string Name { get; set; }
    [DataMember()]
    public string StartCondition { get; set; }
    [DataMember()]
    public long Position { get; set; }
    [DataMember()]
    public EntityId StartStepId { get; set; }
    [DataMember()]
    public EntityId ResumeStepId { get; set; }
  }
}
