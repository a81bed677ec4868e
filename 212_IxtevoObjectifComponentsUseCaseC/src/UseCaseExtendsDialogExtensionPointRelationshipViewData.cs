/*
 * Links an extension point to a client element for the extends dialog by holding just two EntityId
 * values, ExtensionPointId and ClientElementId.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
  [DataContract(Namespace="http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
  public class UseCaseExtendsDialogExtensionPointRelationshipViewData : ViewData
  {
    [DataMember]
    public EntityId ExtensionPointId { get; set; }
    [DataMember]
    public EntityId ClientElementId { get; set; }
  }
}
