/*
 * Input for a dialog that picks a flow step: a ViewDataCollection of UseCaseFlowStepViewData to
 * choose from, and a Name. No selected value is held here.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class SelectFlowStepDialogData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<UseCaseFlowStepViewData> FlowSteps {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
