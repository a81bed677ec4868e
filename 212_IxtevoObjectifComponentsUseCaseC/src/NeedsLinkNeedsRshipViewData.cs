using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  /// <summary>
  /// Has no members of its own; serialization covers only ViewData's members.
  /// </summary>
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class NeedsLinkNeedsRshipViewData : ViewData
  {
  }
}
