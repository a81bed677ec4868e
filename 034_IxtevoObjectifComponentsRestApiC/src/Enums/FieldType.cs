/*
 * Data types a field can have. Through EnumMember, each member carries the camel-case text it has
 * in serialized form, e.g. PicklistString as "picklistString". The three picklist members each
 * pair a pick list with a base type: double, integer or string.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Enums
{
  public enum FieldType
  {
    [EnumMember(Value = "boolean")]
    Boolean,
    [EnumMember(Value = "dateTime")]
    DateTime,
    [EnumMember(Value = "double")]
    Double,
    [EnumMember(Value = "guid")]
    Guid,
    [EnumMember(Value = "history")]
    History,
    [EnumMember(Value = "html")]
    Html,
    [EnumMember(Value = "identity")]
    Identity,
    [EnumMember(Value = "integer")]
    Integer,
    [EnumMember(Value = "picklistDouble")]
    PicklistDouble,
    [EnumMember(Value = "picklistInteger")]
    PicklistInteger,
    [EnumMember(Value = "picklistString")]
    PicklistString,
    [EnumMember(Value = "plainText")]
    PlainText,
    [EnumMember(Value = "string")]
    String,
    [EnumMember(Value = "treePath")]
    TreePath
  }
}
