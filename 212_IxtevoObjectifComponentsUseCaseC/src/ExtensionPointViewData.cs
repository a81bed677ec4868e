/*
 * Pairs an extension point's EntityId with its name; these are the only two members this data
 * contract serializes.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class ExtensionPointViewData : ViewData
  {
    [DataMember]
    public EntityId ExtensionPointId { get; set; }
    [DataMember]
    public string ExtensionPointName { get; set; }
  }
}
