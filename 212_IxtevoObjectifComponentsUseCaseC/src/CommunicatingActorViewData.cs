using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Has no members of its own, so only what ViewData carries is sent.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class CommunicatingActorViewData : ViewData
  {
  }
}
