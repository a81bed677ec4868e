/*
 * Carries the name, navigation property, query type id and localization key of a detail query
 * type; every property is a DataMember, so renaming one changes the serialized member name.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class DetailQueryTypeViewData : ViewData
  {
    [DataMember]  public string Name { get; set; }

    [DataMember]  public string NavigationProperty { get; set; }

    [DataMember]  public EntityId QueryTypeId { get; set; }

    [DataMember]  public string LocalizationKey { get; set; }
  }
}
