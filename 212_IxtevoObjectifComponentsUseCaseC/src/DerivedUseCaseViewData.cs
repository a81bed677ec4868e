using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Declares no members of its own; only base ViewData state is serialized.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class DerivedUseCaseViewData : ViewData
  {
  }
}
