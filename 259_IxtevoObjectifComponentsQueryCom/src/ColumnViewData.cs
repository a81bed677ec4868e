/*
 * Describes one grid column as a serializable data contract; each DataMember property is written
 * under its own property name in the namespace set on the class, so renaming a property changes
 * the contract. DetailGridColumns holds further ColumnViewData objects, so a column can carry the
 * column list of a detail grid, nested to any depth.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using DateTimeFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.DateTimeFormat;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas")]
  public class ColumnViewData : ViewData
  {
    [DataMember] public string Key { get; set; }

    [DataMember] public string DisplayName { get; set; }

    [DataMember] public bool ReadOnly { get; set; }

    [DataMember] public Dictionary<long, string> EnumValues { get; set; }

    /// <summary>
    /// Typed as object, so the DataContractSerializer must know the runtime type of whatever is
    /// stored here: a primitive serializes, but an unregistered custom type fails at serialization.
    /// </summary>
    [DataMember] public object DefaultValue { get; set; }

    [DataMember] public PropertyTypeKind PropertyTypeKind { get; set; }

    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<ColumnViewData> DetailGridColumns { get; set; }

    [DataMember] public LargeTextFormat LargeTextFormat { get; set; }

    /// <summary>
    /// Nullable, so a column can have no sort index at all, while SortOrder is an enum and always
    /// holds some value.
    /// </summary>
    [DataMember] public long? SortIndex { get; set; }

    [DataMember] public SortOrderKind SortOrder { get; set; }

    [DataMember] public string EnumTypeName { get; set; }

    [DataMember] public double? ColumnWidth { get; set; }

    [DataMember] public bool IsHidden { get; set; }

    [DataMember] public long Index { get; set; }

    [DataMember] public DateTimeFormat DateTimeFormat { get; set; }

    [DataMember] public bool IsUserDefinedProperty { get; set; }

    [DataMember] public bool IsUtc { get; set; }

    [DataMember] public bool IsRevisionContext { get; set; }
  }
}
