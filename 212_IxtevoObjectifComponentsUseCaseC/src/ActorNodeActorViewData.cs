using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Has no members of its own, so only what ViewData holds is serialized.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class ActorNodeActorViewData : ViewData
  {
  }
}
