/*
 * Describes one property selected in a query instance: its display name, kind, position, the query
 * join and query type it belongs to, its navigation path, sort settings and date-time format, all
 * as serialized DataMembers.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using DateTimeFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.DateTimeFormat;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryInstancePropertyViewData : ViewData
  {
    [DataMember]  public string DisplayName { get; set; }

    [DataMember]  public QueryPropertyKind PropertyKind { get; set; }

    [DataMember]  public string Name { get; set; }

    /// <summary>
    /// A plain long, and nothing in this type keeps positions unique or contiguous across the
    /// properties of one instance.
    /// </summary>
    [DataMember]  public long Position { get; set; }

    [DataMember]  public EntityId QueryJoinId { get; set; }

    [DataMember]  public EntityId QueryTypeId { get; set; }

    [DataMember]  public EntityId ElementPositionId { get; set; }

    [DataMember]  public string NavigationPath { get; set; }

    /// <summary>
    /// Null means no sort index, while SortOrder is an enum and still holds a value in that case.
    /// </summary>
    [DataMember]  public long? SortIndex { get; set; }

    [DataMember]  public SortOrderKind SortOrder { get; set; }

    [DataMember]  public string DeclaringTypeFullName { get; set; }

    /// <summary>
    /// As far as this type is concerned, the list may be null or empty, and the serializer writes
    /// those two states differently.
    /// </summary>
    [DataMember]  public List<LocalizationKeyInfo> NavigationLocalizationKeys { get; set; }

    [DataMember]  public DateTimeFormat DateTimeFormat { get; set; }

  }
}
