using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas
{
  /// <summary>
  /// Declares no members, so it serializes as an empty element under the shared namespace.
  /// </summary>
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/SystemBrowserComponent/SystemBrowserViewDatas")]
  public class SystemBrowserSettingsViewData: ViewData
  {
  }
}
