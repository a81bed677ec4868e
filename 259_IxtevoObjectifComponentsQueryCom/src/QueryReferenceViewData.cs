/*
 * Points to one query instance by id, together with a stereotype name and id and the id of a
 * context package, as a data contract with no behavior of its own.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryReferenceViewData : ViewData
  {
    [DataMember]  public string StereoTypeName { get; set; }

    [DataMember]  public EntityId StereoTypeId { get; set; }

    [DataMember]  public EntityId ContextPackageId { get; set; }

    [DataMember]  public EntityId QueryInstanceId { get; set; }
  }
}
