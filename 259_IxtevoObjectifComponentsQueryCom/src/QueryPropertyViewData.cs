/*
 * Describes one property a query can select: its name and type as strings, its query and type
 * kinds, accepted values, the declaring type's full name and a description. QueryJoinViewData and
 * QueryTypePropertySelectionViewData hold collections of these.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class QueryPropertyViewData : ViewData
  {
    [DataMember]  public string PropertyName { get; set; }

    [DataMember]  public string PropertyType { get; set; }

    [DataMember]  public QueryPropertyKind PropertyKind { get; set; }

    [DataMember]  public PropertyTypeKind PropertyTypeKind { get; set; }

    /// <summary>
    /// A list of strings, where null and an empty list are both valid here and serialize
    /// differently.
    /// </summary>
    [DataMember]  public List<string> AcceptedValues { get; set; }

    [DataMember]  public string DeclaringTypeFullName { get; set; }

    [DataMember]  public string GenericPropertyTargetTypeFullName { get; set; }

    [DataMember]  public string PropertyDescription { get; set; }

  }
}
