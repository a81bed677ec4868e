/*
 * Carries one grid row's cell values along with nested detail rows, extra observed entity ids, a
 * stereotype hierarchy, a to-create flag and an optional color.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class RowViewData : ViewData
  {
    /// <summary>
    /// Values are typed object, so every stored runtime type must be one the DataContractSerializer
    /// knows, and string keys cannot repeat within a row.
    /// </summary>
    [DataMember]
    public Dictionary<string, object> Values { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<RowViewData> DetailGridRows { get; set; }

    [DataMember] public List<EntityId> AdditionalObserverdEntityIds { get; set; }

    [DataMember] public string StereoTypeHierarchy { get; set; }
    
    [DataMember] public bool IsEntityToCreateRow { get; set; }

    [DataMember] public long? Color { get; set; }
  }
}
