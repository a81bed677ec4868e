/*
 * Builds tree query column metadata for a user-defined property type, either from the current
 * IPropertyType or from its revision at a given revision point. Each constructor passes the name
 * and a CLR type from GetTypeForPropertyType to the base. One Init overload then records the
 * source, picks the value column name, converts any default value and, for enum types, loads the
 * enum values. Each instance sets only one of PropertyType and PropertyTypeRevision, and the
 * public getters read the revision when it is present and otherwise the current type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties
{
  public class TreeQueryElementUserDefinedProperty : TreeQueryProperty
  {
    /// <summary>
    /// Name of the value column that matches the kind, e.g. "ValueAsLong" for numeric types; only
    /// Init sets it.
    /// </summary>
    internal string ValueColumnName { get; private set; }
    /// <summary>
    /// Init leaves this null when the source has no default, and for date, date-time and byte-array
    /// kinds; an enum default is held as its value id in string form.
    /// </summary>
    public object DefaultValue { get; set; }

    /// <summary>
    /// Set by the first constructor; on the revision path it stays null and PropertyTypeRevision is
    /// set instead.
    /// </summary>
    private IPropertyType PropertyType { get; set; }
    private IPropertyTypeRevision PropertyTypeRevision { get; set; }

    public TreeQueryElementUserDefinedProperty(TreeQueryTable table, IPropertyType propertyType, string resultPropertyName, string columnCaption)
      : base(table, propertyType.Name, columnCaption, ViewAttributeKind.USER_DEFINED_PROPERTY, GetTypeForPropertyType(propertyType))
    {
      if (propertyType == null) { throw new ArgumentNullException("propertyType"); }
      Init(propertyType);
      ResultPropertyName = resultPropertyName;
    }

    /// <summary>
    /// Looks up the revision of propertyType at contextRevisionPoint through the session and builds
    /// everything from that revision; contextRevisionPoint must not be null.
    /// </summary>
    public TreeQueryElementUserDefinedProperty(TreeQueryTable table, IPropertyType propertyType, string resultPropertyName, string columnCaption, RiaSession session, RevisionPoint contextRevisionPoint)
      : base(table, propertyType.Name, columnCaption, ViewAttributeKind.USER_DEFINED_PROPERTY, GetTypeForPropertyType(propertyType))
    {
      if (propertyType == null) { throw new ArgumentNullException("propertyType"); }

      // The CLR type handed to the base came from the current property type, while the column
      // name, default and enum values below come from this revision.
      IPropertyTypeRevision t1Revision = propertyType.GetRevisionByRevisionPointId(session, contextRevisionPoint.Id);
      Init(t1Revision);
      ResultPropertyName = resultPropertyName;
    }

    /// <summary>
    /// On the revision path this returns the revision's IPropertyTypeId, not the revision's own Id.
    /// </summary>
    public long PropertyTypeId
    {
      get
      {
        if (PropertyTypeRevision != null)
        {
          return PropertyTypeRevision.IPropertyTypeId;
        }
        return PropertyType.Id;
      }
    }

    public PropertyTypeType PropertyTypeType
    {
      get
      {
        if (PropertyTypeRevision != null)
        {
          return PropertyTypeRevision.Type;
        }
        return PropertyType.Type;
      }
    }

    public override LargeTextFormat LargeTextFormat
    {
      get
      {
        if (PropertyTypeRevision != null)
        {
          return PropertyTypeRevision.LargeTextFormat;
        }
        return PropertyType.LargeTextFormat;
      }
    }
    public override ByteArrayFormat ByteArrayFormat
    {
      get
      {
        if (PropertyTypeRevision != null)
        {
          return PropertyTypeRevision.ByteArrayFormat;
        }
        return PropertyType.ByteArrayFormat;
      }
    }

    /// <summary>
    /// Reads through the source's Parent, which must not be null or this getter throws
    /// NullReferenceException.
    /// </summary>
    public string HierarchicalSuperStereotypeId
    {
      get
      {
        if (PropertyTypeRevision != null)
        {
          return PropertyTypeRevision.Parent.HierarchicalSuperStereotypeId;
        }
        return PropertyType.Parent.HierarchicalSuperStereotypeId;
      }
    }

    /// <summary>
    /// Keyed by enum value Id and filled only for PTT_ENUMPROPERTY; for other kinds it stays null
    /// unless set from outside.
    /// </summary>
    public Dictionary<long, EnumValue> EnumValues { get; set; }

    /// <summary>
    /// Maps the property kind to the CLR type the base receives. Enum and
    /// content-specification-list kinds map to long like numeric, because their columns hold ids
    /// and longs. Kinds not listed throw.
    /// </summary>
    private static Type GetTypeForPropertyType(IPropertyType propertyType)
    {
      switch (propertyType.Type)
      {
        case PropertyTypeType.PTT_BOOLEANPROPERTY: return typeof(bool);
        case PropertyTypeType.PTT_ENUMPROPERTY: return typeof(long);
        case PropertyTypeType.PTT_NUMERICPROPERTY:
        case PropertyTypeType.PTT_CONTENTSPECIFICATIONLISTPROPERTY:
          return typeof(long);
        case PropertyTypeType.PTT_DOUBLEPROPERTY: return typeof(double);
        case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
        case PropertyTypeType.PTT_PDAPROPERTY:
        case PropertyTypeType.PTT_STRINGPROPERTY:
        case PropertyTypeType.PTT_LINKPROPERTY:
          return typeof(string);
        case PropertyTypeType.PTT_DATETIMEPROPERTY:
        case PropertyTypeType.PTT_DATEPROPERTY:
          return typeof(DateTime);
        case PropertyTypeType.PTT_BYTEARRAYPROPERTY: return typeof(byte[]);
        default: throw new Exception(String.Format("PropertyType {0} is not supported.", propertyType.Type));
      }
    }

    /// <summary>
    /// The kinds listed here must match GetTypeForPropertyType, or a type accepted by the base call
    /// would throw here.
    /// </summary>
    private void Init(IPropertyType propertyType)
    {
      PropertyType = propertyType;

      switch (propertyType.Type)
      {
        case PropertyTypeType.PTT_BOOLEANPROPERTY:
          if (propertyType.DefaultValue != null) { DefaultValue = propertyType.DefaultValue.ValueAsBool; }
          ValueColumnName = "ValueAsBool"; break;
        case PropertyTypeType.PTT_ENUMPROPERTY:
          // Stores the default enum value's Id as a string, or null when the default has no enum
          // value; e.g. a default pointing at value Id 12 gives "12".
          if (propertyType.DefaultValue != null) { DefaultValue = propertyType.DefaultValue.ValueAsEnumValue == null ? null : propertyType.DefaultValue.ValueAsEnumValue.Id.ToString(); }
          ValueColumnName = "ValueAsEnumValueID"; break;
        case PropertyTypeType.PTT_NUMERICPROPERTY:
        case PropertyTypeType.PTT_CONTENTSPECIFICATIONLISTPROPERTY:
          if (propertyType.DefaultValue != null) { DefaultValue = propertyType.DefaultValue.ValueAsLong; }
          ValueColumnName = "ValueAsLong"; break;
        case PropertyTypeType.PTT_DOUBLEPROPERTY:
          if (propertyType.DefaultValue != null) { DefaultValue = propertyType.DefaultValue.ValueAsDouble; }
          ValueColumnName = "ValueAsDouble"; break;
        case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
        case PropertyTypeType.PTT_PDAPROPERTY:
        case PropertyTypeType.PTT_STRINGPROPERTY:
        case PropertyTypeType.PTT_LINKPROPERTY:
          if (propertyType.DefaultValue != null) { DefaultValue = propertyType.DefaultValue.ValueAsString; }
          ValueColumnName = "ValueAsString"; break;
        case PropertyTypeType.PTT_DATETIMEPROPERTY:
        case PropertyTypeType.PTT_DATEPROPERTY:
          // Date and date-time share one column, and no default is copied, so DefaultValue stays
          // null.
          ValueColumnName = "ValueAsDateTime"; break;
        case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
          ValueColumnName = "ValueAsByteArray"; break;
        default: throw new Exception(String.Format("PropertyType {0} is not supported.", propertyType.Type));
      }

      // The enum kind must implement IEnumPropertyType or the cast throws InvalidCastException;
      // GetSortedValues fixes the order in which entries are added.
      if (propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
      {
        EnumValues = new Dictionary<long, EnumValue>();
        foreach (IEnumPropertyTypeValue value in ((IEnumPropertyType)propertyType).GetSortedValues())
        {
          // Dictionary.Add throws ArgumentException on a duplicate Id; e.g. a value with Id 7,
          // Position 2 and Name "High" becomes EnumValues[7] = (2, "High").
          EnumValues.Add(value.Id, new EnumValue(value.Position, value.Name));
        }
      }
    }

    /// <summary>
    /// Follows the IPropertyType overload but reads revision members, and the enum default is taken
    /// from IEnumPropertyTypeValueId.
    /// </summary>
    private void Init(IPropertyTypeRevision propertyTypeRevision)
    {
      PropertyTypeRevision = propertyTypeRevision;

      switch (propertyTypeRevision.Type)
      {
        case PropertyTypeType.PTT_BOOLEANPROPERTY:
          if (propertyTypeRevision.DefaultValue != null) { DefaultValue = propertyTypeRevision.DefaultValue.ValueAsBool; }
          ValueColumnName = "ValueAsBool"; break;
        case PropertyTypeType.PTT_ENUMPROPERTY:
          if (propertyTypeRevision.DefaultValue != null) { DefaultValue = propertyTypeRevision.DefaultValue.ValueAsEnumValue == null ? null : propertyTypeRevision.DefaultValue.ValueAsEnumValue.IEnumPropertyTypeValueId.ToString(); }
          ValueColumnName = "ValueAsEnumValueID"; break;
        case PropertyTypeType.PTT_NUMERICPROPERTY:
        case PropertyTypeType.PTT_CONTENTSPECIFICATIONLISTPROPERTY:
          if (propertyTypeRevision.DefaultValue != null) { DefaultValue = propertyTypeRevision.DefaultValue.ValueAsLong; }
          ValueColumnName = "ValueAsLong"; break;
        case PropertyTypeType.PTT_DOUBLEPROPERTY:
          if (propertyTypeRevision.DefaultValue != null) { DefaultValue = propertyTypeRevision.DefaultValue.ValueAsDouble; }
          ValueColumnName = "ValueAsDouble"; break;
        case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
        case PropertyTypeType.PTT_STRINGPROPERTY:
        case PropertyTypeType.PTT_LINKPROPERTY:
          if (propertyTypeRevision.DefaultValue != null) { DefaultValue = propertyTypeRevision.DefaultValue.ValueAsString; }
          ValueColumnName = "ValueAsString"; break;
        case PropertyTypeType.PTT_DATETIMEPROPERTY:
        case PropertyTypeType.PTT_DATEPROPERTY:
          ValueColumnName = "ValueAsDateTime"; break;
        case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
          ValueColumnName = "ValueAsByteArray"; break;
        default: throw new Exception(String.Format("PropertyType {0} is not supported.", propertyTypeRevision.Type));
      }

      // Revision values are taken in the order Values yields them, keyed by each revision value's
      // Id, and a duplicate Id makes Add throw.
      if (propertyTypeRevision.Type == PropertyTypeType.PTT_ENUMPROPERTY)
      {
        var enumPropertyTypeRevision = (IEnumPropertyTypeRevision)propertyTypeRevision;
        EnumValues = new Dictionary<long, EnumValue>();
        foreach (IEnumPropertyTypeValueRevision value in enumPropertyTypeRevision.Values)
        {
          EnumValues.Add(value.Id, new EnumValue(value.Position, value.Name));
        }
      }
    }
  }
}
