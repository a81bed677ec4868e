/*
 * A named story with two lists: AssignedUseCaseFlows, made of UseCaseFlowRshpViewData items, and
 * UseCaseSlices, typed only as the ViewData base.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseSliceStoryViewData : ViewData
  {
    [DataMember()]
    public ViewDataCollection<UseCaseFlowRshpViewData> AssignedUseCaseFlows {
      get; set;
    }

    /// <summary>
    /// The items are typed as the base ViewData, so the serializer must know each derived item type
    /// to round-trip it.
    /// </summary>
    [DataMember()]
    public ViewDataCollection<ViewData> UseCaseSlices {
      get; set;
    }
    [DataMember()]
    public string Name { get; set; }
  }
}
