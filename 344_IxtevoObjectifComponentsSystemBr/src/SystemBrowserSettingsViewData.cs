/*
 * A data-contract view data type carrying one serialized string setting; the system view data
 * embeds it as its settings member.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/SystemBrowserComponent/SystemBrowserViewDatas")]
  public class SystemBrowserSettingsViewData: ViewData
  {
    [DataMember]
    public string LastExpandedPackageUuid { get; set; }
  }
}
