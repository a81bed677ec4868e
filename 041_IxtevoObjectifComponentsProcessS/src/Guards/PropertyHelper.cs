using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards {
  /// <summary>
  /// Stateless static helpers. Everything that persists between calls lives in the readonly lists
  /// below or in the StaticParameterListData objects the callers pass in and receive.
  /// </summary>
  internal class PropertyHelper
  {
    /// <summary>
    /// Ids of the parameter lists built below. ContextEntity names the top-level entity list and
    /// Property names each entity's property sublist. EnumValues names the sublist of selectable
    /// values hung under an enum entry, or the special "null" value hung under a reference entry.
    /// </summary>
    internal const string PARAMETER_CONTEXTENTITY = "ContextEntity";
    internal const string PARAMETER_PROPERTY = "Property";
    internal const string PARAMETER_VALUE = "Value";
    internal const string PARAMETER_OPERATION = "Operation";
    internal const string PARAMETER_ENUMVALUES = "EnumValues";

    /// <summary>
    /// Names left out of the built-in property lists. An entry matches a property name, a declaring
    /// type name, or the "DeclaringType.Property" form, which is why entries such as
    /// "IStereoType.Visible" exist. CollectBuiltInProperties checks all three forms for references,
    /// while CanAddSimpleProperty checks the name and the dotted form only.
    /// </summary>
    private static readonly IEnumerable<string> HiddenProperties = new List<string>
    {
      "RiaSession",
      "IsEntityTransient",
      "IsEntityPersistent",
      "IsEntityDeleted",
      "Cuid",
      "Ouid",
      "IStereoType.BuildIn",
      "IStereoType.HierarchicalSuperStereotypeId",
      "IStereoType.InStepType",
      "IStereoType.ObjectiFType",
      "IStereoType.Rationale",
      "IStereoType.Selectable",
      "IStereoType.Visible",
      "IsPlaceholder",
      "IsPatternContext",
      "Id",
      "Version",
      "ValidationMethod",
      "Uuid",
      "Stub",
      "HierarchicalOwnerId",
      "AdditionalValidationMethod",
      "EntityTypeName",
      "SubtypeName",
      "TemplateName",
      "AdditionalDeletedMethod",
      "StereoTypeId",
      "CurrentStateId",
      "ElementId",
      "ElementVersion",
      "ElementHierarchyId",
      "TimeStamp",
      "Color",
      "PackageSortKind",
      "NameSpace",
      "IStereoType.Abstract",
      "IStereoType.ContextKind",
      "IStereoType.Ordered",
      "IClass.Script",
      "Specifiers",
      "IState",
      "CurrentState",
      "Stage",
      "DefaultAppliedStage",
      "VariationAsset",
      "AssignedVariations",
      "AssociatedCustomizedViewTypes",
      "CustomizedViewTypeContext",
      "IDiagramElement",
      "ChildDiagramElements",
      "ConsumedVariations",
      "VariationConfiguration",
      "DiagramElements",
      "DocumentReference",
      "DocumentReferences",
      "DocumentTemplateReference",
      "DocumentTemplateReferences",
      "ElementGroupItem",
      "ElementGroupItems",
      "ElementHierarchyAccess",
      "ElementPosition",
      "ElementRank",
      "ElementSettingGroups",
      "SettingGroup",
      "ActivityCosts",
      "ActivityCost",
      "ActivityResource",
      "ActivityResources",
      "ActivityWorkingTime",
      "ActivityWorkingTimes",
      "ActivityResourceWorkingTime",
      "ActivityResourceWorkingTimes",
      "KeyPerformanceIndicator",
      "KeyPerformanceIndicators",
      "ActivityBudget",
      "Budgets",
      "DescribingDocument",
      "Dependencies",
      "Clients",
      "Servers",
      "Code",
      "UserAccessRights",
      "ElementAccessHistory",
      "ProjectUserAccessRights",
      "GeographicalRegion",
      "MailAttachmentInbox",
      "Glossary",
      "Mailbox",
      "ReferencedElement"
    };

    /// <summary>
    /// Names left out of the user-defined property lists. CanAddSimpleProperty(IPropertyType, ...)
    /// checks only this short list, not HiddenProperties.
    /// </summary>
    private static readonly IEnumerable<string> HiddenUserProperties = new List<string>
    {
      "IsPlaceholder",
      "IsPatternContext"
    };

    /// <summary>
    /// Built-in navigation properties of artifact types whose targets depend on the stereotype.
    /// IsArtifactNavigationProperty reads this list; the reference lookup in
    /// TryGetAvailableReferenceTypes switches on the same four names.
    /// </summary>
    private static readonly IList<string> ArtifactNavigationProperties = new List<string>
    {
      "ArtifactParent",
      "ArtifactRshipParent",
      "ArtifactRshipClient",
      "ArtifactRshipServer",
    };

    /// <summary>
    /// SqlDateTime.MinValue is the earliest date SQL Server's datetime type can hold. GetMinDate
    /// raises any earlier DateTime to this value before comparing, so DateTime.MinValue and every
    /// date before it compare as equal.
    /// </summary>
    private static readonly DateTime AllowedMinDate = SqlDateTime.MinValue.Value;

    /// <summary>
    /// Operators that mean "condition holds when the test is true". Their "!"-prefixed forms in
    /// EvaluateStringValue invert the result, so "!starts" is true when the text does not start
    /// with the expected string.
    /// </summary>
    private static readonly IList<string> PositiveStringComparers = new List<string>
    {
      "equals",
      "contains",
      "starts",
      "ends"
    };

    /// <summary>
    /// Has the same shape as the framework TryParse methods, so bool.TryParse and the
    /// ParseLong/ParseDouble wrappers can be passed straight to CastNullableValue.
    /// </summary>
    private delegate bool ParseDelegate<T>(string input, out T output) where T : struct;

    private delegate bool ParseNumberDelegate<T>(string input, out T output) where T : struct;

    #region Public

    /// <summary>
    /// Evaluates a built-in property read by reflection. The result feeds a guard, so false means
    /// the condition failed and true means it passed or could not be judged.
    /// </summary>
    public static bool Evaluate(object contextObject, PropertyInfo propertyInfo, object expectedValue, string parameter) {
      // With no object to read from, the condition fails rather than passing.
      if (contextObject == null) {
        return false;
      }
      // A null PropertyInfo or a property that is not a simple type (a reference or collection) is
      // not judged here and counts as passed.
      if (propertyInfo == null || !IsSimplePropertyType(propertyInfo, out var valueKind)) {
        return true;
      }
      // The getter runs outside the try block, so an exception thrown by the property itself
      // propagates to the caller instead of being swallowed below.
      var realValue = propertyInfo.GetValue(contextObject, null);
      try {
        switch (valueKind) {
          case ConfigurationParameterValueKind.Text:
            // Text properties marked with the RTF large-text format are compared by their plain
            // text; EvaluateStringValue converts them when the stored value really starts with an
            // RTF header.
            var largeTextFormatAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute.GetFromType(propertyInfo);
            return EvaluateStringValue((string)realValue, expectedValue, parameter, largeTextFormatAttribute != null && largeTextFormatAttribute.Format == LargeTextFormat.RTF.ToString());
          case ConfigurationParameterValueKind.Number:
            // Both int and long properties arrive here; Convert.ToInt64 widens the boxed int so
            // one long comparison covers both. A null value stays null and makes the comparison
            // fail.
            return EvaluateLongValue(realValue == null ? null : Convert.ToInt64(realValue), expectedValue, parameter);
          case ConfigurationParameterValueKind.Double:
            // The casts on this and the following lines unbox the value as the nullable form of
            // the kind IsSimplePropertyType reported, and a null value becomes an empty nullable.
            return EvaluateDoubleValue((double?)realValue, expectedValue, parameter);
          case ConfigurationParameterValueKind.Date:
            return EvaluateDateTimeValue((DateTime?)realValue, expectedValue, parameter, false);
          case ConfigurationParameterValueKind.DateTime:
            return EvaluateDateTimeValue((DateTime?)realValue, expectedValue, parameter, true);
          case ConfigurationParameterValueKind.Boolean:
            return EvaluateBoolValue((bool?)realValue, expectedValue, parameter);
          case ConfigurationParameterValueKind.Enum:
            // Enums are compared by member name, as produced by ToString, against the names chosen
            // in the enum value list. A null value throws here; the catch block swallows the
            // exception and the method returns true.
            return EvaluateEnumValue(realValue.ToString(), expectedValue, parameter);
        }
      }
      catch {
        // ignored
      }
      // Reached when the kind has no case in the switch, or when any cast, parse or conversion
      // inside it threw.
      return true;
    }

    /// <summary>
    /// Evaluates a user-defined property through its typed accessors. The property type comes from
    /// the PropertyTypeType enumeration rather than a CLR type, so object and function-point
    /// properties are read as text.
    /// </summary>
    public static bool Evaluate(IProperty property, object expectedValue, string parameter) {
      if (property == null || !IsSimplePropertyType(property.PropertyType.Type, out var valueKind)) {
        return true;
      }
      try {
        switch (valueKind) {
          case ConfigurationParameterValueKind.Text:
            // RTF detection here relies on the property type's LargeTextFormat instead of an
            // attribute on a CLR property.
            return EvaluateStringValue(property.ValueAsString, expectedValue, parameter, property.PropertyType.LargeTextFormat == LargeTextFormat.RTF);
          case ConfigurationParameterValueKind.Number:
            return EvaluateLongValue(property.ValueAsLong, expectedValue, parameter);
          case ConfigurationParameterValueKind.Double:
            return EvaluateDoubleValue(property.ValueAsDouble, expectedValue, parameter);
          case ConfigurationParameterValueKind.Date:
            return EvaluateDateTimeValue(property.ValueAsDateTime, expectedValue, parameter, false);
          case ConfigurationParameterValueKind.DateTime:
            return EvaluateDateTimeValue(property.ValueAsDateTime, expectedValue, parameter, true);
          case ConfigurationParameterValueKind.Boolean:
            return EvaluateBoolValue(property.ValueAsBool, expectedValue, parameter);
          case ConfigurationParameterValueKind.UserDefinedEnum:
            // User-defined enum values are compared by their Name. An unset value passes null,
            // which EvaluateEnumValue treats as a failed condition.
            return EvaluateEnumValue(property.ValueAsEnumValue == null ? null : property.ValueAsEnumValue.Name, expectedValue, parameter);
        }
      }
      catch {
        // ignored
      }
      // Same fallback as the reflection overload: no matching kind or a swallowed exception counts
      // as passed.
      return true;
    }

    #endregion Public

    #region Evaluate Values

    /// <summary>
    /// Compares text with one of the equals/contains/starts/ends operators, optionally negated with
    /// "!". All comparisons ignore case and surrounding whitespace on both sides.
    /// </summary>
    internal static bool EvaluateStringValue(string valueToCheck, object expectedValue, string parameter, bool isRtf) {
      // A missing value is compared as an empty string, so "equals" with an empty expected value
      // succeeds on null text.
      if (valueToCheck == null) {
        valueToCheck = string.Empty;
      }
      // The raw RTF is kept only when the property is flagged as RTF and the text really carries
      // an RTF header; other text marked RTF is compared as it stands. The plain-text conversion
      // drops formatting so that "contains" searches the visible words.
      string rtfValue = isRtf && valueToCheck.StartsWith(@"{\rtf") ? valueToCheck : null;
      valueToCheck = rtfValue != null ? RtfConverter.GetRtfAsPlainText(rtfValue, false) : valueToCheck;
      // A non-string expected value cannot be compared and the condition passes; a null expected
      // value becomes an empty string.
      if (!CastStringValue(expectedValue, out var expected)) {
        return true;
      }
      valueToCheck = valueToCheck.Trim();
      expected = expected.Trim();
      // For example, "contains" gives true here and "!contains" gives false. The switch then
      // requires the test result to equal this flag.
      bool isPositive = parameter != null && PositiveStringComparers.Contains(parameter);
      // Any operator not listed below, including null, counts as passed.
      switch (parameter) {
        case "equals":
        case "!equals":
          // StringEquals also receives the raw RTF so that an empty-looking RTF body can still
          // count as non-empty when it holds pictures or other non-textual content.
          return StringEquals(valueToCheck, expected, isPositive, rtfValue);
        case "contains":
        case "!contains":
          // Worked example: the value "Draft v2" with the operator "!contains" and the expected
          // value "draft" gives StringContains = true, isPositive = false, and the result is
          // false.
          return StringContains(valueToCheck, expected) == isPositive;
        case "starts":
        case "!starts":
          return StringStartsWith(valueToCheck, expected) == isPositive;
        case "ends":
        case "!ends":
          return StringEndsWith(valueToCheck, expected) == isPositive;
      }
      return true;
    }

    /// <summary>
    /// Compares whole numbers with =, !=, &lt;, &lt;=, &gt; or &gt;=. A missing actual value fails
    /// every operator, including "!=".
    /// </summary>
    internal static bool EvaluateLongValue(long? valueToCheck, object expectedValue, string parameter) {
      if (!valueToCheck.HasValue) {
        return false;
      }
      long? realValue = 0;
      // The expected value is used directly when it is already a long; otherwise its text is
      // parsed with invariant rules, so "1,000" becomes 1000. Text that cannot be parsed makes the
      // condition pass.
      if (!CastNullableValue(expectedValue, ParseLong, out realValue) || !realValue.HasValue) {
        return true;
      }
      // An unknown operator falls through to the final return true.
      switch (parameter) {
        case "=":
          return valueToCheck.Value == realValue.Value;
        case "!=":
          return valueToCheck.Value != realValue.Value;
        case "<":
          return valueToCheck.Value < realValue.Value;
        case "<=":
          return valueToCheck.Value <= realValue.Value;
        case ">":
          return valueToCheck.Value > realValue.Value;
        case ">=":
          return valueToCheck.Value >= realValue.Value;
      }
      return true;
    }

    /// <summary>
    /// Same contract as EvaluateLongValue but with double values parsed by ParseDouble.
    /// </summary>
    internal static bool EvaluateDoubleValue(double? valueToCheck, object expectedValue, string parameter) {
      if (!valueToCheck.HasValue) {
        return false;
      }
      double? realValue;
      if (!CastNullableValue(expectedValue, ParseDouble, out realValue) || !realValue.HasValue) {
        return true;
      }
      switch (parameter) {
        case "=":
          // Equality is exact, with no tolerance, so a computed 0.1 + 0.2 does not equal an
          // expected 0.3.
          return valueToCheck.Value.Equals(realValue.Value);
        case "!=":
          return !valueToCheck.Value.Equals(realValue.Value);
        case "<":
          return valueToCheck.Value < realValue.Value;
        case "<=":
          return valueToCheck.Value <= realValue.Value;
        case ">":
          return valueToCheck.Value > realValue.Value;
        case ">=":
          return valueToCheck.Value >= realValue.Value;
      }
      return true;
    }

    /// <summary>
    /// Compares dates, either with full time of day or by calendar date only (isDateTime false).
    /// Unlike the other value kinds, a null actual value can satisfy "=" when the expected value is
    /// empty.
    /// </summary>
    internal static bool EvaluateDateTimeValue(DateTime? valueToCheck, object expectedValue, string parameter, bool isDateTime) {
      if (!CastStringValue(expectedValue, out var expectedValueString)) {
        return true;
      }
      DateTime? expectedValueDateTime;
      // If the expected text cannot be read as a date, the condition passes. A successful read may
      // still yield no date, and that case is handled by the null branches below.
      if (!DateTimeExtensions.TryGetDateTime(expectedValueString, false, out expectedValueDateTime)) {
        return true;
      }
      // Actual value missing: "=" holds only when the expected value is also empty, "!=" holds
      // only when a date was expected, and every ordering operator fails.
      if (!valueToCheck.HasValue) {
        switch (parameter) {
          case "=":
            return !expectedValueDateTime.HasValue;
          case "!=":
            return expectedValueDateTime.HasValue;
          default:
            return false;
        }
      }
      // Expected value empty while an actual date exists: "=" fails, "!=" holds and ordering
      // operators fail.
      if (!expectedValueDateTime.HasValue) {
        switch (parameter) {
          case "=":
            return !valueToCheck.HasValue;
          case "!=":
            return valueToCheck.HasValue;
          default:
            return false;
        }
      }
      // Both sides are clamped to the SQL minimum so that dates earlier than that compare as
      // equal.
      var minDateTime = GetMinDate(valueToCheck.Value);
      expectedValueDateTime = GetMinDate(expectedValueDateTime.Value);
      switch (parameter) {
        case "=":
          // Date mode compares only the calendar day. For example, 10:00 and 18:00 on the same day
          // are equal when isDateTime is false and unequal when it is true.
          return isDateTime ? (minDateTime == expectedValueDateTime) : minDateTime.Date == expectedValueDateTime.Value.Date;

        case "!=":
          return isDateTime ? minDateTime != expectedValueDateTime : minDateTime.Date != expectedValueDateTime.Value.Date;

        case "<":
          return isDateTime ? minDateTime < expectedValueDateTime : minDateTime.Date < expectedValueDateTime.Value.Date;

        case "<=":
          return isDateTime ? minDateTime <= expectedValueDateTime : minDateTime.Date <= expectedValueDateTime.Value.Date;

        case ">":
          return isDateTime ? minDateTime > expectedValueDateTime : minDateTime.Date > expectedValueDateTime.Value.Date;

        case ">=":
          return isDateTime ? minDateTime >= expectedValueDateTime : minDateTime.Date >= expectedValueDateTime.Value.Date;
      }
      return true;
    }

    /// <summary>
    /// Boolean check. A missing actual value fails, a missing expected value passes.
    /// </summary>
    internal static bool EvaluateBoolValue(bool? valueToCheck, object expectedValue, string parameter) {
      if (!valueToCheck.HasValue) {
        return false;
      }
      if (expectedValue == null) {
        return true;
      }
      bool? realValue;
      // bool.TryParse accepts "true" or "false" in any letter case with surrounding whitespace;
      // other text makes the condition pass.
      if (!CastNullableValue(expectedValue, bool.TryParse, out realValue) || !realValue.HasValue) {
        return true;
      }
      // Only "=" is actually tested. With any other operator the condition holds, so "!=" with
      // actual true and expected true returns true.
      return parameter != "=" || valueToCheck.Value == realValue.Value;
    }

    /// <summary>
    /// Handles user-defined references, whose only offered value is the "null" entry added in
    /// CollectUserDefinedProperties. Any other expected value fails. The "is" operator tests for no
    /// reference, and every other operator tests for a set reference.
    /// </summary>
    internal static bool EvaluateUserDefinedReferenceValue(object valueToCheck, object expectedValue, string parameter) {
      if (!expectedValue.ToString().Equals("null", StringComparison.InvariantCultureIgnoreCase)) {
        return false;
      }
      return parameter == "is" ? valueToCheck == null : valueToCheck != null;
    }

    /// <summary>
    /// Membership test for enum names with the operators "in" and "not in". A missing value fails
    /// both.
    /// </summary>
    internal static bool EvaluateEnumValue(string valueToCheck, object expectedValue, string parameter) {
      if (valueToCheck == null) {
        return false;
      }
      if (!CastStringValue(expectedValue, out var expectedValueString)) {
        return true;
      }
      // The expected value holds several names joined by '¶'. For example, "Open¶Closed" yields
      // two names, and empty pieces are dropped. Matching is exact and case-sensitive.
      var expectedValues = expectedValueString.Split(new[] { '¶' }, StringSplitOptions.RemoveEmptyEntries).ToList();
      // An empty selection cannot be judged and passes.
      if (!expectedValues.Any()) {
        return true;
      }
      switch (parameter) {
        case "in":
          return expectedValues.Contains(valueToCheck);

        case "not in":
          return !expectedValues.Contains(valueToCheck);
      }
      return true;
    }

    #endregion Evaluate Values

    #region Casting

    /// <summary>
    /// Returns false only when the value is neither null nor a string, because the explicit cast
    /// throws. Null is turned into an empty string and reported as success.
    /// </summary>
    private static bool CastStringValue(object value, out string castedValue) {
      castedValue = string.Empty;
      try {
        castedValue = (string)value;
        castedValue = castedValue ?? string.Empty;
      }
      catch {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Converts an expected value to T?. A null value fails. A boxed T is used as it is. Anything
    /// else goes through ToString and the parse delegate, so a numeric expected value stored as
    /// text such as "42" still works.
    /// </summary>
    private static bool CastNullableValue<T>(object value, ParseDelegate<T> parseDelegate, out T? castedValue)
      where T : struct {
      castedValue = null;
      if (value == null) {
        return false;
      }
      if (value is T) {
        castedValue = (T)value;
        return true;
      }
      T tempCastedValue;
      if (parseDelegate == null || !parseDelegate(value.ToString(), out tempCastedValue)) {
        return false;
      }
      castedValue = tempCastedValue;
      return true;
    }

    #endregion Casting

    #region Compare Methods

    /// <summary>
    /// Case-insensitive equality in which "equals" true means the strings must match and false
    /// means they must differ. Lowering uses the current culture.
    /// </summary>
    private static bool StringEquals(string inputString, string expectedString, bool equals, string rtfValue) {
      if (rtfValue == null) {
        return string.Equals(inputString.ToLower(), expectedString.ToLower()) == equals;
      }
      // For RTF text with a non-empty expected value, only the converted plain text counts.
      if (!string.IsNullOrEmpty(expectedString)) {
        return string.Equals(inputString.ToLower(), expectedString.ToLower()) == equals;
      }
      // Checking RTF against an empty expected value: "equals" needs both empty visible text and
      // no non-textual content, and "!equals" holds if either is present. This way an RTF body
      // that holds only an image is not considered empty.
      if (equals) {
        return inputString == string.Empty && !rtfValue.RtfContainsNonTextualContent(true, true, true, true);
      }
      return inputString != string.Empty || rtfValue.RtfContainsNonTextualContent(true, true, true, true);
    }
    
    /// <summary>
    /// These three helpers lower both sides with the current culture before comparing, so letter
    /// case never matters.
    /// </summary>
    private static bool StringStartsWith(string inputString, string expectedString) => inputString.ToLower().StartsWith(expectedString.ToLower());

    private static bool StringEndsWith(string inputString, string expectedString) => inputString.ToLower().EndsWith(expectedString.ToLower());

    private static bool StringContains(string inputString, string expectedString) => inputString.ToLower().Contains(expectedString.ToLower());

    /// <summary>
    /// Clamps values below AllowedMinDate up to it and leaves all other values unchanged.
    /// </summary>
    private static DateTime GetMinDate(DateTime dateTimeToCheck) => dateTimeToCheck < AllowedMinDate ? AllowedMinDate : dateTimeToCheck;

    #endregion Compare Methods

    #region Check For Entities

    /// <summary>
    /// Maps a CLR property type to the value kind used for evaluation and list filtering, and
    /// returns false for references, collections and other complex types. Nullable types are
    /// unwrapped first, so int? maps like int. A DateTime type always maps to the DateTime kind
    /// here, because no attribute is available to mark date-only values.
    /// </summary>
    public static bool IsSimplePropertyType(Type propertyType, out ConfigurationParameterValueKind valueKind) {
      valueKind = ConfigurationParameterValueKind.Text;
      if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
        propertyType = propertyType.GetGenericArguments()[0];
      }
      if (propertyType == typeof(string)) {
        return true;
      }
      // Both int and long map to Long; the evaluator converts the boxed value to long, so int
      // properties are compared like long ones.
      if (propertyType == typeof(int) || propertyType == typeof(long)) {
        valueKind = ConfigurationParameterValueKind.Number;
        return true;
      }
      if (propertyType == typeof(double)) {
        valueKind = ConfigurationParameterValueKind.Double;
        return true;
      }
      if (propertyType == typeof(bool)) {
        valueKind = ConfigurationParameterValueKind.Boolean;
        return true;
      }
      if (propertyType == typeof(DateTime)) {
        valueKind = ConfigurationParameterValueKind.DateTime;
        return true;
      }
      if (typeof(Enum).IsAssignableFrom(propertyType)) {
        valueKind = ConfigurationParameterValueKind.Enum;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Same mapping as the Type overload except for DateTime. Here a DateTimeFormat attribute with
    /// the format "Date" selects the Date kind, which makes EvaluateDateTimeValue compare only the
    /// calendar day.
    /// </summary>
    public static bool IsSimplePropertyType(PropertyInfo propertyInfo, out ConfigurationParameterValueKind valueKind) {
      valueKind = ConfigurationParameterValueKind.Text;
      Type propertyType = propertyInfo.PropertyType;
      if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>)) {
        propertyType = propertyType.GetGenericArguments()[0];
      }
      if (propertyType == typeof(string)) {
        return true;
      }
      if (propertyType == typeof(int) || propertyType == typeof(long)) {
        valueKind = ConfigurationParameterValueKind.Number;
        return true;
      }
      if (propertyType == typeof(double)) {
        valueKind = ConfigurationParameterValueKind.Double;
        return true;
      }
      if (propertyType == typeof(bool)) {
        valueKind = ConfigurationParameterValueKind.Boolean;
        return true;
      }
      if (propertyType == typeof(DateTime)) {
        var dateTimeFormat = Ixtevo.RiaFramework.RiaEntityAttributes.DateTimeFormatAttribute.GetFromType(propertyInfo);
        if (dateTimeFormat != null && dateTimeFormat.Format == "Date") {
          valueKind = ConfigurationParameterValueKind.Date;
          return true;
        }
        valueKind = ConfigurationParameterValueKind.DateTime;
        return true;
      }
      if (typeof(Enum).IsAssignableFrom(propertyType)) {
        valueKind = ConfigurationParameterValueKind.Enum;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Maps a user-defined property type to a value kind. Object and function-point properties are
    /// compared as text, and enum properties use the UserDefinedEnum kind, whose values come from
    /// the property type rather than a CLR enum. Any other type, such as an element reference,
    /// returns false and leaves the kind set to Text.
    /// </summary>
    public static bool IsSimplePropertyType(PropertyTypeType propertyType, out ConfigurationParameterValueKind valueKind) {
      valueKind = ConfigurationParameterValueKind.Text;
      switch (propertyType) {
        case PropertyTypeType.PTT_STRINGPROPERTY:
        case PropertyTypeType.PTT_OBJECTPROPERTY:
        case PropertyTypeType.PTT_FUNCTIONPOINTACCOUNTINGPROPERTY:
          return true;
        case PropertyTypeType.PTT_NUMERICPROPERTY:
          valueKind = ConfigurationParameterValueKind.Number;
          return true;
        case PropertyTypeType.PTT_DOUBLEPROPERTY:
          valueKind = ConfigurationParameterValueKind.Double;
          return true;
        case PropertyTypeType.PTT_BOOLEANPROPERTY:
          valueKind = ConfigurationParameterValueKind.Boolean;
          return true;
        case PropertyTypeType.PTT_DATEPROPERTY:
          valueKind = ConfigurationParameterValueKind.Date;
          return true;
        case PropertyTypeType.PTT_DATETIMEPROPERTY:
          valueKind = ConfigurationParameterValueKind.DateTime;
          return true;
        case PropertyTypeType.PTT_ENUMPROPERTY:
          valueKind = ConfigurationParameterValueKind.UserDefinedEnum;
          return true;
      }
      return false;
    }

    /// <summary>
    /// Element references are the only user-defined type reported as a reference;
    /// CollectUserDefinedProperties uses this to offer the "null" test for them.
    /// </summary>
    public static bool IsReferencePropertyType(PropertyTypeType propertyType, out ConfigurationParameterValueKind valueKind) {
      valueKind = ConfigurationParameterValueKind.Text;
      if (propertyType == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY) {
        valueKind = ConfigurationParameterValueKind.UserDefinedReference;
        return true;
      }
      return false;
    }

    #endregion Check For Entities

    #region Private parse methods

    /// <summary>
    /// NumberStyles.Number with invariant formatting accepts a leading sign, whitespace and ","
    /// group separators, so " -1,250 " parses to -1250.
    /// </summary>
    private static bool ParseLong(string input, out long output) {
      var styles = NumberStyles.Number;
      IFormatProvider provider = CultureInfo.InvariantCulture.NumberFormat;
      return long.TryParse(input, styles, provider, out output);
    }

    /// <summary>
    /// NumberStyles.Float accepts a decimal point and an exponent but no group separators, so
    /// "1.5e3" parses to 1500 and "1,500" fails.
    /// </summary>
    private static bool ParseDouble(string input, out double output) {
      var styles = NumberStyles.Float;
      IFormatProvider provider = CultureInfo.InvariantCulture.NumberFormat;
      return double.TryParse(input, styles, provider, out output);
    }

    #endregion Private Parse Methods

    #region Static Parameter List Methods

    /// <summary>
    /// Builds the entity list for conditions that need two properties of the same entity. For each
    /// stereotype known as an entity type, the first call creates the entity node with a source
    /// property sublist. The second call finds the node already registered and adds a target
    /// sublist under it. Each sublist can be narrowed by its own predicate.
    /// </summary>
    public static StaticParameterListData GetContextEntitiesWithSourceAndTargetProperties(RiaSession session, IStateMachine stateMachine, ConfigurationParameterValueKind validValueKinds, bool includeCollections = false,
        Func<PropertyInfo, bool> sourcePropertyPredicate = null, Func<PropertyInfo, bool> targetPropertyPredicate = null,
        string contextEntityParameterName = PARAMETER_CONTEXTENTITY, string sourcePropertyParameterName = "SourceProperty", string targetPropertyParameterName = "TargetProperty") {
      // The element context is passed down to stereotype and property-type lookups that depend on
      // where the state machine is used.
      var elementContext = stateMachine.GetElementContext();
      var parameterListData = new StaticParameterListData {
        Id = contextEntityParameterName,
        StaticParameterListValues = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
      };
      // Shared across all stereotypes so that two stereotypes mapping to the same non-artifact
      // type merge into one node instead of producing duplicates.
      IList<string> alreadyKnownEntityTypes = new List<string>();
      var stereoTypes = stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType);
      foreach (var stereoType in stereoTypes) {
        // Stereotypes whose type name is not a known entity or entity wrapper type are skipped, so
        // they contribute no node.
        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereoType.GetObjectifType(), out var objectifType)) {
          GetContextEntityWithProperties(session, elementContext, parameterListData, validValueKinds, objectifType, stereoType, alreadyKnownEntityTypes, includeCollections, sourcePropertyPredicate,
                                         sourcePropertyParameterName);
          GetContextEntityWithProperties(session, elementContext, parameterListData, validValueKinds, objectifType, stereoType, alreadyKnownEntityTypes, includeCollections, targetPropertyPredicate,
                                         targetPropertyParameterName);
        }
      }
      return parameterListData;
    }

    /// <summary>
    /// Single-property form of the builder: one entity node per distinct known type, each with one
    /// property sublist under the given id.
    /// </summary>
    public static StaticParameterListData GetContextEntitiesWithProperties(RiaSession session, IStateMachine stateMachine, ConfigurationParameterValueKind validValueKinds, bool includeCollections = false,
        Func<PropertyInfo, bool> predicate = null, string contextEntityParameterName = PARAMETER_CONTEXTENTITY, string propertyParameterName = PARAMETER_PROPERTY) {
      var elementContext = stateMachine.GetElementContext();
      var parameterListData = new StaticParameterListData {
        Id = contextEntityParameterName,
        StaticParameterListValues = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
      };
      IList<string> alreadyKnownEntityTypes = new List<string>();
      var stereoTypes = stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType);
      foreach (var stereoType in stereoTypes) {
        if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(stereoType.GetObjectifType(), out var willType)) {
          GetContextEntityWithProperties(session, elementContext, parameterListData, validValueKinds, willType, stereoType, alreadyKnownEntityTypes, includeCollections, predicate, propertyParameterName);
        }
      }
      return parameterListData;
    }

    /// <summary>
    /// Adds or extends the node for one entity type. The node's Value is the type's full name, or
    /// "FullName|StereotypeName" for artifact types, so that each artifact stereotype gets its own
    /// node and display name. GetProperties then fills a property sublist under the node.
    /// </summary>
    public static void GetContextEntityWithProperties(RiaSession session, IElement elementContext, StaticParameterListData staticParameterListData, ConfigurationParameterValueKind validValueKinds, Type entityOrWrapperType,
        IStereoType stereoType, IList<string> alreadyKnownEntityTypes, bool includeCollections, Func<PropertyInfo, bool> predicate, string propertyParameterName) {
      string entityOrWrapperTypeFullName = entityOrWrapperType.FullName;
      string displayName = entityOrWrapperType.Name;
      bool isArtifactType = IsArtifactType(entityOrWrapperType);
      if (isArtifactType) {
        entityOrWrapperTypeFullName = string.Format("{0}|{1}", entityOrWrapperType.FullName, stereoType.Name);
        displayName = stereoType.Name;
      }
      // The type already has a node: reuse it and add or extend the sublist with this id.
      // Properties added again are filtered by the display-name check in CanAddSimpleProperty.
      if (alreadyKnownEntityTypes.Contains(entityOrWrapperTypeFullName)) {
        var alreadyParameterListValueData = staticParameterListData.StaticParameterListValues.Items.FirstOrDefault(item => item.Value != null && item.Value.ToString() == entityOrWrapperTypeFullName);
        // A key can be recorded without a matching node only if the list was changed elsewhere; in
        // that case nothing is added.
        if (alreadyParameterListValueData == null) {
          return;
        }
        var subPropertyList = alreadyParameterListValueData.SubParameter.Items.FirstOrDefault(subParameter => subParameter.Id == propertyParameterName);
        if (subPropertyList == null) {
          subPropertyList = new StaticParameterListData {
            Id = propertyParameterName,
            StaticParameterListValues = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
          };
          alreadyParameterListValueData.SubParameter.Add(subPropertyList);
        }
        GetProperties(session, elementContext, entityOrWrapperType, subPropertyList, stereoType, null, validValueKinds, includeCollections, true, predicate);
        return;
      }
      alreadyKnownEntityTypes.Add(entityOrWrapperTypeFullName);


      // Localization is keyed by the CLR type name for ordinary entities and by the stereotype
      // name for artifacts, matching the chosen display name.
      var localizationKeyInfos = new LocalizationKeyInfo(!isArtifactType ? entityOrWrapperType.FullName : null,
                                                         null, isArtifactType ? stereoType.Name : null);
      var currentParameterListValueData = new ParameterListValueData {
        DisplayName = displayName,
        Value = entityOrWrapperTypeFullName,

        LocalizationKeyInfos = new List<LocalizationKeyInfo> { localizationKeyInfos },
        SubParameter = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<StaticParameterListData>()
      };
      staticParameterListData.StaticParameterListValues.Add(currentParameterListValueData);
      var propertyListData = new StaticParameterListData {
        Id = propertyParameterName,
        StaticParameterListValues = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
      };
      currentParameterListValueData.SubParameter.Add(propertyListData);
      // Top-level calls pass no navigation property and allow reference processing, so reachable
      // referenced entities are listed under dotted paths.
      GetProperties(session, elementContext, entityOrWrapperType, propertyListData, stereoType, null, validValueKinds, includeCollections, true, predicate);
    }

    /// <summary>
    /// Recursive core of the list builder. Built-in properties come first and user-defined ones
    /// second, both written into the same list, so the duplicate check spans both. The walk stops
    /// once the navigation chain reports more than five NavigationSteps, which ends cycles between
    /// entities that reference each other.
    /// </summary>
    internal static void GetProperties(RiaSession session, IElement elementContext, Type entityOrWrapperType, StaticParameterListData propertyListData,
        IStereoType contextStereotype, NavigationPropertyInfo navigationProperty, ConfigurationParameterValueKind validValueKinds, bool includeCollections, bool processReferences, Func<PropertyInfo, bool> predicate) {
      if (navigationProperty != null && navigationProperty.NavigationSteps > 5) {
        return;
      }
      CollectBuiltInProperties(session, elementContext, contextStereotype, entityOrWrapperType, propertyListData, navigationProperty, validValueKinds, includeCollections, processReferences, predicate);
      CollectUserDefinedProperties(session, elementContext, entityOrWrapperType, contextStereotype, propertyListData, navigationProperty, validValueKinds, includeCollections, processReferences, predicate);
    }

    /// <summary>
    /// Lists built-in CLR properties. Simple ones become entries directly, with enum values
    /// attached. Reference and collection properties are expanded by recursion when
    /// processReferences is set.
    /// </summary>
    private static void CollectBuiltInProperties(RiaSession session, IElement elementContext, IStereoType contextStereotype, Type entityOrWrapperType, StaticParameterListData propertyListData,
        NavigationPropertyInfo navigationProperty, ConfigurationParameterValueKind validValueKinds, bool includeCollections, bool processReferences, Func<PropertyInfo, bool> predicate) {
      var properties = GetProperties(entityOrWrapperType);
      foreach (var propertyInfo in properties) {
        // The caller's predicate can exclude a property before any other check.
        if (predicate != null && !predicate(propertyInfo)) {
          continue;
        }
        var propertyType = propertyInfo.PropertyType;
        if (IsSimplePropertyType(propertyInfo, out var valueKind)) {
          // validValueKinds is a flag set, so a call can accept, for example, only Number and
          // Double properties.
          if (!validValueKinds.HasFlag(valueKind)) {
            continue;
          }
          // The stored value uses the navigation PropertyKey while the display uses PropertyName.
          // With a key "Owner" and a property "Name", the value is "Owner.Name".
          var valueAttr = navigationProperty != null ? string.Format("{0}.{1}", navigationProperty.PropertyKey, propertyInfo.Name) : propertyInfo.Name;
          if (!CanAddSimpleProperty(propertyInfo, valueAttr, propertyListData)) {
            continue;
          }
          var displayName = navigationProperty != null ? string.Format("{0}.{1}", navigationProperty.PropertyName, propertyInfo.Name) : propertyInfo.Name;
          var localizationKeyInfos = new List<LocalizationKeyInfo>();
          if (navigationProperty != null) {
            localizationKeyInfos.AddRange(navigationProperty.GetLocalizationKeyInfos());
          }
          // Localization key of the form "DeclaringTypeFullName|PropertyName", added after the
          // keys of the navigation chain.
          localizationKeyInfos.Add(new LocalizationKeyInfo(string.Format("{0}|{1}", propertyInfo.DeclaringType.FullName, propertyInfo.Name), propertyInfo.Name, null));
          var parameterListValueData = new ParameterListValueData {
            SubParameter = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<StaticParameterListData>(),
            Value = valueAttr,
            DisplayName = displayName,
            LocalizationKeyInfos = localizationKeyInfos,
            ValueKind = valueKind
          };
          propertyListData.StaticParameterListValues.Add(parameterListValueData);
          if (valueKind == ConfigurationParameterValueKind.Enum) {
            AddEnumValues(propertyType, parameterListValueData);
          }
          continue;
        }
        // Below one level of navigation, processReferences is false except through ProjectUser,
        // User and Project, so usually only simple properties of a referenced entity are listed.
        if (!processReferences) {
          continue;
        }
        var referenceTypePropertyName = string.Format("{0}.{1}", propertyInfo.DeclaringType.Name, propertyInfo.Name);
        // Hidden by property name, by declaring type name or by the "Type.Property" pair.
        if (HiddenProperties.Contains(propertyInfo.Name) || HiddenProperties.Contains(propertyInfo.DeclaringType.Name) || HiddenProperties.Contains(referenceTypePropertyName)) {
          continue;
        }
        // References to types marked NoAccess for queries are not offered; CanAddSimpleProperty
        // applies the same check to the property itself.
        var queryAccessRestrictionAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute.GetFromType(propertyInfo.PropertyType);
        if (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind == QueryAccessRestrictionKind.NoAccess) {
          continue;
        }
        // A single-valued reference may expand to several entries, one per stereotype, for
        // artifact navigation properties.
        if (TryGetAvailableReferenceTypes(elementContext, contextStereotype, propertyInfo, propertyType, out var availableEntityInfos)) {
          foreach (var availableType in availableEntityInfos) {
            ProcessReferenceProperty(session, elementContext, propertyInfo, availableType.Value,
                                     navigationProperty, propertyListData, validValueKinds, false, predicate);
          }
        }
        // Collection properties are expanded only when requested. Nested calls from
        // ProcessReferenceProperty pass false here, so only the top level lists collections.
        if (!includeCollections) {
          continue;
        }
        if (!TryGetAvailableCollectionTypes(session, elementContext, contextStereotype, propertyInfo, propertyType, out availableEntityInfos)) {
          continue;
        }
        foreach (var availableType in availableEntityInfos) {
          ProcessReferencesProperty(session, elementContext, propertyInfo, availableType.Value,
                                    navigationProperty, propertyListData, validValueKinds, false, predicate);
        }
      }
    }

    /// <summary>
    /// Overload for an instance: reads the properties of its runtime type.
    /// </summary>
    internal static IList<PropertyInfo> GetProperties(object propertyType) {
      return GetProperties(propertyType.GetType());
    }

    /// <summary>
    /// Public instance properties, including inherited ones. Static and non-public members are
    /// never offered.
    /// </summary>
    internal static IList<PropertyInfo> GetProperties(Type propertyType) {
      return propertyType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).ToList();
    }

    /// <summary>
    /// Looks up a user-defined property by name. Wrapped entities are unwrapped first, and null is
    /// returned when the object is not an element.
    /// </summary>
    internal static IProperty GetUserProperty(RiaSession session, string propertyName, object contextObject) {
      IElement elementContext;
      var wrapper = contextObject as IDomainEntityWrapper;
      if (wrapper != null) {
        elementContext = wrapper.GetInstance() as IElement;
      }
      else {
        elementContext = contextObject as IElement;
      }
      if (elementContext == null) {
        return null;
      }
      return elementContext.GetProperty(propertyName, elementContext.GetElementContext());
    }

    /// <summary>
    /// Adds the members of a CLR enum as selectable values, displayed as "TypeName_Member" with the
    /// member name as Value, so the selection matches the ToString comparison in Evaluate. If
    /// anything throws, the entry simply gets no value list.
    /// </summary>
    internal static void AddEnumValues(Type propertyType, ParameterListValueData propertyValueData) {
      try {
        var staticParameterListData = new StaticParameterListData {
          Id = PARAMETER_ENUMVALUES,
          StaticParameterListValues = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
        };
        foreach (var enumValue in Enum.GetValues(propertyType)) {
          staticParameterListData.StaticParameterListValues.Add(new ParameterListValueData {
            DisplayName = $"{propertyType.Name}_{enumValue}",
            Value = enumValue.ToString()
          });
        }
        propertyValueData.SubParameter.Add(staticParameterListData);
      }
      catch {
        // ignored
      }
    }

    /// <summary>
    /// Decides which entries a single-valued reference property produces. Only wrapper or lifecycle
    /// types qualify, and "Instance" is always excluded. The artifact navigation names expand to
    /// one entry per available stereotype, and any other name yields one entry keyed by the
    /// property name with no stereotype.
    /// </summary>
    private static bool TryGetAvailableReferenceTypes(IElement elementContext, IStereoType contextStereoType, PropertyInfo propertyInfo, Type propertyType, out IDictionary<string, EntityPropertyInfo> types) {
      types = new Dictionary<string, EntityPropertyInfo>();
      if (!typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) && !typeof(ILifecycle).IsAssignableFrom(propertyType)) {
        return false;
      }
      switch (propertyInfo.Name) {
        case "Instance":
          return false;
        case "ArtifactParent":
          // Artifact parents depend on the context stereotype and the element context; a missing
          // context stereotype or a failing lookup drops the property.
          if (!ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (IStereoType s) => s.GetAvailableArtifactParents(elementContext), types)) {
            return false;
          }
          break;
        case "ArtifactRshipParent":
        case "ArtifactRshipClient":
          // Relationship parents and clients both resolve to the stereotype's source stereotype.
          if (!ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (IStereoType s) => new List<IStereoType> { s.RshipSourceStereoType }, types)) {
            return false;
          }
          break;
        case "ArtifactRshipServer":
          if (!ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (IStereoType s) => new List<IStereoType> { s.RshipTargetStereotype }, types)) {
            return false;
          }
          break;
        default:
          types.Add(propertyInfo.Name, new EntityPropertyInfo(propertyInfo.Name, propertyInfo.Name, null, false));
          break;
      }
      // An artifact lookup that returns no stereotypes leaves the dictionary empty and the
      // property is skipped.
      return types.Count > 0;
    }

    /// <summary>
    /// Collection counterpart of TryGetAvailableReferenceTypes. It accepts a generic type with
    /// exactly one argument whose element type is a wrapper or element, and expands the artifact
    /// collections per available child, server or client stereotype.
    /// </summary>
    private static bool TryGetAvailableCollectionTypes(RiaSession session, IElement elementContext, IStereoType contextStereoType, PropertyInfo propertyInfo, Type propertyType, out IDictionary<string, EntityPropertyInfo> entityPropertyInfos) {
      entityPropertyInfos = new Dictionary<string, EntityPropertyInfo>();
      if (!propertyType.IsGenericType) {
        return false;
      }
      var genericTypes = propertyType.GetGenericArguments();
      if (genericTypes.Length != 1) {
        return false;
      }
      var genericArgumentType = genericTypes[0];
      string genericArgumentTypeFullname = genericArgumentType.FullName;
      if (!typeof(IDomainEntityWrapper).IsAssignableFrom(genericArgumentType) && !typeof(IElement).IsAssignableFrom(genericArgumentType)) {
        return false;
      }
      switch (propertyInfo.Name) {
        case "Artifacts":
          if (!ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (IStereoType s) => s.GetAvailableArtifactChildren(elementContext), entityPropertyInfos)) {
            return false;
          }
          break;
        case "ArtifactRelationships":
        case "ServerArtifactRelationships":
          if (!ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (IStereoType s) => s.GetAvailableArtifactServers(elementContext), entityPropertyInfos)) {
            return false;
          }
          break;
        case "ClientArtifactRelationships":
          if (!ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (IStereoType s) => s.GetAvailableArtifactClients(elementContext), entityPropertyInfos)) {
            return false;
          }
          break;
        default:
          entityPropertyInfos.Add(propertyInfo.Name, new EntityPropertyInfo(propertyInfo.Name, propertyInfo.Name, null, false));
          break;
      }
      // An empty expansion means there is nothing to offer for this collection.
      if (!entityPropertyInfos.Any()) {
        return false;
      }
      foreach (var entityPropertyInfo in entityPropertyInfos) {
        if (entityPropertyInfo.Key == null || entityPropertyInfo.Value == null) {
          continue;
        }
        if (typeof(IDomainEntityWrapper) == genericArgumentType) {
          var subsetsAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute.GetFromType(propertyInfo);
          if (subsetsAttribute != null) {
            genericArgumentTypeFullname = subsetsAttribute.SubTypeName;
            if (string.IsNullOrEmpty(genericArgumentTypeFullname)) {
              continue;
            }
          }
          else {
            var referencedDomainElementAttribute = Ixtevo.RiaFramework.RiaServices.EntityWrapper.InverseDomainElementPropertyAttribute.GetFromType(propertyInfo);
            if (referencedDomainElementAttribute == null || string.IsNullOrEmpty(referencedDomainElementAttribute.SubTypeName)) {
              continue;
            }
            genericArgumentTypeFullname = referencedDomainElementAttribute.SubTypeName;
          }
          if (string.IsNullOrWhiteSpace(genericArgumentTypeFullname)) {
            continue;
          }
        }
      }
      // The result depends only on whether any entries were collected above.
      return entityPropertyInfos.Count > 0;
    }

    #region Processing references

    /// <summary>
    /// Expands one single-valued reference into the properties of its target type. It resolves the
    /// concrete target type and stereotype, rejects hidden or already listed paths, builds the
    /// dotted navigation path, and recurses into GetProperties with that path as the prefix.
    /// </summary>
    private static void ProcessReferenceProperty(RiaSession session, IElement elementContext, PropertyInfo propertyInfo, EntityPropertyInfo entityPropertyInfo,
        NavigationPropertyInfo precedingNavigationProperty, StaticParameterListData propertyListData, ConfigurationParameterValueKind validValueKinds, bool includeCollections, Func<PropertyInfo, bool> predicate) {
      if (propertyInfo == null) {
        return;
      }
      // Artifact entries carry a stereotype whose objectif type replaces the declared property
      // type.
      var propertyType = entityPropertyInfo.StereoType == null ? propertyInfo.PropertyType : entityPropertyInfo.StereoType.GetObjectifTypeType();
      if (propertyType == null) {
        return;
      }
      if (!typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) && !typeof(ILifecycle).IsAssignableFrom(propertyType)) {
        return;
      }
      IStereoType usedStereotype = entityPropertyInfo.StereoType;
      // Without a stereotype from the entry, the global stereotype for the type is looked up; it
      // may stay null, in which case no user-defined properties are collected for the target.
      if (usedStereotype == null) {
        IStereoTypeExtension.TryGetGlobalStereoTypeByType(session.GetNHibernateSession(), propertyType, out usedStereotype);
      }
      // A property typed as the bare wrapper interface names its concrete type through a Subsets
      // or DomainElementProperty attribute. Without such a name the reference cannot be expanded.
      if (typeof(IDomainEntityWrapper) == propertyType) {
        var subsetsAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute.GetFromType(propertyInfo);
        string subTypeName;
        if (subsetsAttribute != null) {
          subTypeName = subsetsAttribute.SubTypeName;
        }
        else {
          var domainElementAttr = Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute.GetFromType(propertyInfo);
          if (domainElementAttr == null || domainElementAttr.ReferenceType == null) {
            return;
          }
          subTypeName = domainElementAttr.SubTypeName;
        }
        if (string.IsNullOrEmpty(subTypeName)) {
          return;
        }
        if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) || typeof(IElement).IsAssignableFrom(propertyType)) {
          if (!CanAddSimpleProperty(propertyInfo, entityPropertyInfo.PropertyName, propertyListData)) {
            return;
          }
        }
        // Replaces the interface with the concrete registered type; an unknown subtype name ends
        // the expansion.
        EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(subTypeName, out propertyType);
        if (propertyType == null) {
          return;
        }
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) || typeof(IElement).IsAssignableFrom(propertyType)) {
        if (!CanAddSimpleProperty(propertyInfo, entityPropertyInfo.PropertyName, propertyListData)) {
          return;
        }
      }
      // Artifact references include the stereotype in the path name so that parallel entries such
      // as parents of different stereotypes get distinct paths.
      string valueAttributeName = NavigationPathNameProvider.GetNavigationPathName(entityPropertyInfo.PropertyName, entityPropertyInfo.IsArtifactProperty ? usedStereotype : null);
      string displayAttributeName = NavigationPathNameProvider.GetNavigationPathDisplayName(entityPropertyInfo.PropertyName, entityPropertyInfo.IsArtifactProperty ? usedStereotype : null);
      // Nested paths accumulate. An "Owner" step after a preceding key "Project" gives the value
      // "Project.Owner", and the display path is built the same way.
      if (precedingNavigationProperty != null) {
        valueAttributeName = string.Format("{0}.{1}", precedingNavigationProperty.PropertyKey, valueAttributeName);
        displayAttributeName = string.Format("{0}.{1}", precedingNavigationProperty.PropertyName, displayAttributeName);
      }
      var navigationProperty = new NavigationPropertyInfo(propertyInfo, entityPropertyInfo.StereoType, valueAttributeName, displayAttributeName, precedingNavigationProperty);

      // Only for ProjectUser, User and Project are references followed further; for other targets
      // only simple properties are listed. ProjectUser and User also never expand collections.
      var followNavigationPropertiesWithoutLimit = propertyType == typeof(ProjectUser) || propertyType == typeof(User) || propertyType == typeof(Project);
      if (propertyType == typeof(ProjectUser) || propertyType == typeof(User)) {
        includeCollections = false;
      }
      GetProperties(session, elementContext, propertyType, propertyListData, usedStereotype, navigationProperty, validValueKinds, includeCollections, followNavigationPropertiesWithoutLimit, predicate);
    }

    /// <summary>
    /// Collection counterpart of ProcessReferenceProperty that works on the element type of the
    /// generic collection. The next level always follows references and never lists collections, so
    /// a collection is entered at most once per path.
    /// </summary>
    private static void ProcessReferencesProperty(RiaSession session, IElement elementContext, PropertyInfo propertyInfo, EntityPropertyInfo entityPropertyInfo,
        NavigationPropertyInfo precedingNavigationProperty, StaticParameterListData propertyListData, ConfigurationParameterValueKind validValueKinds, bool includeCollections, Func<PropertyInfo, bool> predicate) {
      if (propertyInfo == null) {
        return;
      }
      if (!propertyInfo.PropertyType.IsGenericType) {
        return;
      }
      var genericTypes = propertyInfo.PropertyType.GetGenericArguments();
      if (genericTypes.Length != 1) {
        return;
      }
      var genericArgumentType = genericTypes[0];
      var propertyType = entityPropertyInfo.StereoType == null ? genericArgumentType : entityPropertyInfo.StereoType.GetObjectifTypeType();
      if (propertyType == null) {
        return;
      }
      if (!typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) && !typeof(ILifecycle).IsAssignableFrom(propertyType)) {
        return;
      }
      IStereoType usedStereotype = entityPropertyInfo.StereoType;
      if (usedStereotype == null) {
        IStereoTypeExtension.TryGetGlobalStereoTypeByType(session.GetNHibernateSession(), propertyType, out usedStereotype);
      }
      if (typeof(IDomainEntityWrapper) == propertyType) {
        var subsetsAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute.GetFromType(propertyInfo);
        string subTypeName;
        if (subsetsAttribute != null) {
          subTypeName = subsetsAttribute.SubTypeName;
        }
        else {
          var domainElementAttr = Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute.GetFromType(propertyInfo);
          if (domainElementAttr == null || domainElementAttr.ReferenceType == null) {
            return;
          }
          subTypeName = domainElementAttr.SubTypeName;
        }
        if (string.IsNullOrEmpty(subTypeName)) {
          return;
        }
        if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) || typeof(IElement).IsAssignableFrom(propertyType)) {
          if (!CanAddSimpleProperty(propertyInfo, entityPropertyInfo.PropertyName, propertyListData)) {
            return;
          }
        }
        EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(subTypeName, out propertyType);
        if (propertyType == null) {
          return;
        }
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) || typeof(IElement).IsAssignableFrom(propertyType)) {
        if (!CanAddSimpleProperty(propertyInfo, entityPropertyInfo.PropertyName, propertyListData)) {
          return;
        }
      }
      string valueAttributeName = NavigationPathNameProvider.GetNavigationPathName(entityPropertyInfo.PropertyName, entityPropertyInfo.IsArtifactProperty ? usedStereotype : null);
      string displayAttributeName = NavigationPathNameProvider.GetNavigationPathDisplayName(entityPropertyInfo.PropertyName, entityPropertyInfo.IsArtifactProperty ? usedStereotype : null);
      if (precedingNavigationProperty != null) {
        valueAttributeName = string.Format("{0}.{1}", precedingNavigationProperty.PropertyKey, valueAttributeName);
        displayAttributeName = string.Format("{0}.{1}", precedingNavigationProperty.PropertyName, displayAttributeName);
      }
      var navigationProperty = new NavigationPropertyInfo(propertyInfo, entityPropertyInfo.StereoType, valueAttributeName, displayAttributeName, precedingNavigationProperty);

      const bool followNavigationPropertiesWithoutLimit = true;
      GetProperties(session, elementContext, propertyType, propertyListData, usedStereotype, navigationProperty, validValueKinds, false, followNavigationPropertiesWithoutLimit, predicate);
    }

    #endregion Processing references

    /// <summary>
    /// Fills the dictionary with one artifact entry per stereotype returned by the lookup, keyed
    /// and displayed as "StereotypeName (PropertyName)", for example "Requirement (Artifacts)". A
    /// failing lookup or a duplicate key makes the method return false, but entries added before
    /// the failure stay in the dictionary.
    /// </summary>
    private static bool ProcessArtifactProperty(string propertyName, IStereoType contextStereoType, Func<IStereoType, IList<IStereoType>> getStereoTypeFunction, IDictionary<string, EntityPropertyInfo> propertyNames) {
      if (contextStereoType == null || getStereoTypeFunction == null) {
        return false;
      }
      try {
        var stereoTypeList = getStereoTypeFunction(contextStereoType);
        foreach (var s in stereoTypeList) {
          propertyNames.Add($"{s.Name} ({propertyName})", new EntityPropertyInfo($"{s.Name} ({propertyName})", propertyName, s, true));
        }
        return true;
      }
      catch (Exception) {
        return false;
      }
    }

    /// <summary>
    /// True for the four artifact navigation properties declared on artifact types when a
    /// stereotype is available to resolve their targets.
    /// </summary>
    internal static bool IsArtifactNavigationProperty(PropertyInfo propertyInfo, IStereoType stereoType) {
      return (IsArtifactType(propertyInfo.DeclaringType) && ArtifactNavigationProperties.Contains(propertyInfo.Name) && stereoType != null);
    }

    /// <summary>
    /// Lists user-defined properties for the context stereotype. Simple types become entries, with
    /// enum values attached. Element references get an entry with a "null" test value and may be
    /// followed into their accepted stereotype.
    /// </summary>
    private static void CollectUserDefinedProperties(RiaSession session, IElement elementContext, Type entityOrWrapperType, IStereoType contextStereoType, StaticParameterListData propertyListData,
        NavigationPropertyInfo navigationProperty, ConfigurationParameterValueKind validValueKinds, bool includeCollections, bool processReferences, Func<PropertyInfo, bool> predicate) {
      // Without a stereotype there is no source of user-defined property types.
      if (contextStereoType == null) {
        return;
      }
      string valueAttributeName;
      string displayAttributeName;
      var localizationKeyInfos = new List<LocalizationKeyInfo>();
      IEnumerable<IPropertyType> propertyTypes;
      // For known non-artifact types the property types are gathered per entity type. Artifacts
      // and relationships take them from their own stereotype, since each artifact stereotype
      // defines different properties.
      if (EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextStereoType.GetObjectifType(), out var knownType) && knownType != typeof(Artifact) && knownType != typeof(ArtifactRelationship)) {
        propertyTypes = IStereoTypeExtension.GetAllPropertyTypesFromObjectifType(session, knownType, elementContext);
      }
      else {
        propertyTypes = contextStereoType.GetPropertyTypes(elementContext);
      }
      foreach (var propertyType in propertyTypes) {
        if (IsSimplePropertyType(propertyType.Type, out var valueKind)) {
          if (!validValueKinds.HasFlag(valueKind)) {
            continue;
          }
          displayAttributeName = navigationProperty != null ? string.Format("{0}.{1}", navigationProperty.PropertyName, propertyType.Name) : propertyType.Name;
          // User-defined entries are de-duplicated by display path, so a user property named like
          // a built-in one at the same path is skipped.
          if (!CanAddSimpleProperty(propertyType, displayAttributeName, propertyListData)) {
            continue;
          }
          valueAttributeName = navigationProperty != null ? string.Format("{0}.{1}", navigationProperty.PropertyKey, propertyType.Name) : propertyType.Name;
          localizationKeyInfos = new List<LocalizationKeyInfo>();
          if (navigationProperty != null) {
            localizationKeyInfos.AddRange(navigationProperty.GetLocalizationKeyInfos());
          }
          localizationKeyInfos.Add(new LocalizationKeyInfo(propertyType.Name, propertyType.Name, null));
          var parameterListValueData = new ParameterListValueData {
            SubParameter = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<StaticParameterListData>(),
            Value = valueAttributeName,
            DisplayName = displayAttributeName,
            LocalizationKeyInfos = localizationKeyInfos,
            ValueKind = valueKind
          };
          propertyListData.StaticParameterListValues.Add(parameterListValueData);
          // Enum values are offered in their configured Position order.
          if (valueKind == ConfigurationParameterValueKind.UserDefinedEnum && propertyType is IEnumPropertyType) {
            AddEnumValues((IEnumPropertyType)propertyType, parameterListValueData);
          }
        }
        else {
          // References are offered only as a presence test; the single "null" value pairs with
          // EvaluateUserDefinedReferenceValue.
          if (IsReferencePropertyType(propertyType.Type, out valueKind) && validValueKinds.HasFlag(valueKind)) {
            displayAttributeName = navigationProperty != null ? string.Format("{0}.{1}", navigationProperty.PropertyName, propertyType.Name) : propertyType.Name;
            if (CanAddSimpleProperty(propertyType, displayAttributeName, propertyListData)) {
              valueAttributeName = navigationProperty != null ? string.Format("{0}.{1}", navigationProperty.PropertyKey, propertyType.Name) : propertyType.Name;
              localizationKeyInfos = new List<LocalizationKeyInfo>();
              if (navigationProperty != null) {
                localizationKeyInfos.AddRange(navigationProperty.GetLocalizationKeyInfos());
              }
              localizationKeyInfos.Add(new LocalizationKeyInfo(propertyType.Name, propertyType.Name, null));
              var parameterListValueData = new ParameterListValueData {
                SubParameter = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<StaticParameterListData>(),
                Value = valueAttributeName,
                DisplayName = displayAttributeName,
                LocalizationKeyInfos = localizationKeyInfos,
                ValueKind = valueKind
              };
              propertyListData.StaticParameterListValues.Add(parameterListValueData);
              var specialValuesData = new StaticParameterListData {
                Id = PARAMETER_ENUMVALUES,
                StaticParameterListValues = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
              };
              specialValuesData.StaticParameterListValues.Add(new ParameterListValueData {
                DisplayName = "null",
                Value = "null"
              });
              parameterListValueData.SubParameter.Add(specialValuesData);
            }
          }
          // Runs whether or not the reference entry above was added, so the target's properties
          // can be listed even when the reference kind itself is not in validValueKinds.
          if (processReferences) {
            ProcessUserDefinedReferenceProperty(session, elementContext, propertyType, propertyListData, navigationProperty, validValueKinds, includeCollections, predicate);
          }
        }
      }
    }

    /// <summary>
    /// Follows a user-defined element reference into the type of its accepted stereotype, using the
    /// property name as both the key and the display segment of the navigation path.
    /// </summary>
    private static void ProcessUserDefinedReferenceProperty(RiaSession session, IElement elementContext, IPropertyType propertyType, StaticParameterListData propertyListData, NavigationPropertyInfo precedingNavigationProperty,
        ConfigurationParameterValueKind validValueKinds, bool includeCollections, Func<PropertyInfo, bool> predicate) {
      // Only element references with an accepted stereotype can be followed.
      if (propertyType == null || propertyType.Type != PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY || propertyType.AcceptedStereoType == null) {
        return;
      }
      string name = propertyType.Name;
      if (!(propertyType.AcceptedStereoType.GetObjectifTypeType() is Type objectifType)) {
        return;
      }
      // The bare wrapper interface carries no concrete type here, so it is not expanded.
      if (typeof(IDomainEntityWrapper) == objectifType) {
        return;
      }
      if (!typeof(IDomainEntityWrapper).IsAssignableFrom(objectifType) && !typeof(IElement).IsAssignableFrom(objectifType)) {
        return;
      }
      var navigationProperty = new NavigationPropertyInfo(propertyType, propertyType.AcceptedStereoType, name, name, precedingNavigationProperty);
      // Same limits as for built-in references: only ProjectUser, User and Project are followed
      // further, and the first two never expand collections.
      var followNavigationPropertiesWithoutLimit = objectifType == typeof(ProjectUser) || objectifType == typeof(User) || objectifType == typeof(Project);
      if (objectifType == typeof(ProjectUser) || objectifType == typeof(User)) {
        includeCollections = false;
      }
      GetProperties(session, elementContext, objectifType, propertyListData, propertyType.AcceptedStereoType, navigationProperty, validValueKinds, includeCollections, followNavigationPropertiesWithoutLimit, predicate);
    }

    /// <summary>
    /// Adds the values of a user-defined enum, sorted by Position, with the name used as both
    /// display text and value, matching the Name comparison in Evaluate. Exceptions leave the entry
    /// without a value list.
    /// </summary>
    private static void AddEnumValues(IEnumPropertyType propertyType, ParameterListValueData propertyValueData) {
      try {
        var enumValuesListData = new StaticParameterListData {
          Id = PARAMETER_ENUMVALUES,
          StaticParameterListValues = new Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<ParameterListValueData>()
        };
        foreach (var enumValue in propertyType.Values.OrderBy(ev => ev.Position)) {
          enumValuesListData.StaticParameterListValues.Add(new ParameterListValueData {
            DisplayName = enumValue.Name,
            Value = enumValue.Name
          });
        }
        propertyValueData.SubParameter.Add(enumValuesListData);
      }
      catch {
        // ignored
      }
    }

    /// <summary>
    /// A built-in property is offered unless it is marked NoAccess, its name or "Type.Property"
    /// pair is hidden, or an entry with the same display name is already in the list.
    /// </summary>
    private static bool CanAddSimpleProperty(PropertyInfo propertyInfo, string displayName, StaticParameterListData propertyListData) {
      var queryAccessRestrictionAttribute = Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
      if (queryAccessRestrictionAttribute != null && queryAccessRestrictionAttribute.QueryAccessRestrictionKind == QueryAccessRestrictionKind.NoAccess) {
        return false;
      }
      string referenceTypePropertyName = $"{propertyInfo.DeclaringType.Name}.{propertyInfo.Name}";
      if (HiddenProperties.Contains(propertyInfo.Name) || HiddenProperties.Contains(referenceTypePropertyName)) {
        return false;
      }
      return CanAddSimpleProperty(displayName, propertyListData);
    }

    /// <summary>
    /// User-defined properties are filtered only by the short HiddenUserProperties list and by the
    /// duplicate display name.
    /// </summary>
    private static bool CanAddSimpleProperty(IPropertyType propertyType, string displayName, StaticParameterListData propertyListData) {
      if (HiddenUserProperties.Contains(propertyType.Name)) {
        return false;
      }
      return CanAddSimpleProperty(displayName, propertyListData);
    }

    /// <summary>
    /// Linear scan over the list being built, which keeps the first entry with a given display
    /// name. Entries with a null display name are compared like any other value.
    /// </summary>
    private static bool CanAddSimpleProperty(string name, StaticParameterListData propertyListData) {
      return propertyListData.StaticParameterListValues.Items.All(e => e.DisplayName != name);
    }

    /// <summary>
    /// Covers artifacts and artifact relationships and all their subtypes.
    /// </summary>
    private static bool IsArtifactType(Type entityOrWrapperType) {
      return typeof(Artifact).IsAssignableFrom(entityOrWrapperType) || typeof(ArtifactRelationship).IsAssignableFrom(entityOrWrapperType);
    }

    #endregion Static Parameter List Methods

    #region Validate State Machine

    /// <summary>
    /// Checks whether a context object suits a state machine. With a filter stereotype the object
    /// must be an element, possibly wrapped, whose HierarchicalSuperStereotypeId string begins with
    /// the filter's id, so stereotypes below the filter in the hierarchy qualify. Without a filter,
    /// any lifecycle entity or wrapper qualifies.
    /// </summary>
    public static bool IsValidInContext(object contextObject, IStereoType filterStereoType) {
      if (contextObject == null) {
        return false;
      }
      if (filterStereoType != null) {
        var element = contextObject as IDomainEntityWrapper != null ? (contextObject as IDomainEntityWrapper).GetInstance() as IElement : contextObject as IElement;
        if (element == null) {
          return false;
        }
        return filterStereoType == null || element.StereoType.HierarchicalSuperStereotypeId.StartsWith(filterStereoType.HierarchicalSuperStereotypeId);
      }
      return contextObject is ILifecycle || contextObject is IDomainEntityWrapper;
    }

    #endregion Validate State Machine
  }
}
