/*
 * Helpers that move single ReqIF attribute values between the ReqIF model and domain element
 * properties: reading a display name or raw value, checking that a mapping targets a simple type,
 * comparing values in both directions, writing a value into a property, and resolving defaults and
 * new identifiers. Most methods dispatch on the concrete AttributeValue subtype (boolean, date,
 * enumeration, integer, real, string, XHTML) with a chain of type checks, so a new subtype must be
 * added to each chain. Enumeration values are translated through the mapping's EnumValueMappings
 * to an enum property type value matched by Uuid. XHTML text prefers TheOriginalValue over
 * TheValue and has its XHTML namespace removed. For requirement elements it also gets placeholders
 * replaced through ReqIfExportImport before it is compared. The class keeps no state apart from
 * its logger.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Helper
{
   #region Using references

   using System;
   using System.Collections.Generic;
   using System.Linq;

   using log4net;

   using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
   using Ixtevo.Objectif.Components.EntityComponent.Entities;
   using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
   using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport;
   using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
   using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
   using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
   using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
   using Ixtevo.RiaFramework.RiaServices;

   using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

   #endregion

   /// <summary>
   /// Stateless static helper; the only field is the logger used when a mapping is rejected.
   /// </summary>
   internal static class ReqIfAttributeHelper
   {
      #region Fields

      /// <summary>
      /// One logger for the whole class; VerifyIsSimpleValueType writes to it through LogError
      /// before throwing.
      /// </summary>
      private static readonly ILog _logger = LogManager.GetLogger(typeof(ReqIfAttributeHelper));

      #endregion

      #region Internal Methods

      /// <summary>
      /// Determines whether the specified identifier is the identifier of the current state of a ReqIf object.
      /// </summary>
      /// <param name="attributeIdentifier">The attribute identifier.</param>
      internal static bool IsCurrentStateAttribute(string attributeIdentifier)
      {
         // A null or empty identifier can never be the current-state attribute, so StartsWith is
         // never called on null.
         if (string.IsNullOrEmpty(attributeIdentifier))
         {
            return false;
         }
         // A prefix match rather than equality, so identifiers that extend this fixed prefix also
         // count; the comparison ignores case.
         return attributeIdentifier.StartsWith("id_8EA6D215-E695-41A8-99A6-8BA79B6B1350", StringComparison.InvariantCultureIgnoreCase);
      }

      /// <summary>
      /// Returns the definition's LongName, or its Identifier when LongName is null or whitespace;
      /// for example LongName "  " with Identifier "id_x" yields "id_x". A null or unrecognised
      /// subtype yields an empty string.
      /// </summary>
      internal static string GetAttributeName(AttributeValue attributeValue)
      {
         if (attributeValue is AttributeValueBoolean)
         {
            // Each branch casts to the concrete subtype because Definition is reached through the
            // subtype, not through the AttributeValue base.
            return !string.IsNullOrWhiteSpace(((AttributeValueBoolean)attributeValue).Definition.LongName) ?
               ((AttributeValueBoolean)attributeValue).Definition.LongName : ((AttributeValueBoolean)attributeValue).Definition.Identifier;
         }

         if (attributeValue is AttributeValueDate)
         {
            return !string.IsNullOrWhiteSpace(((AttributeValueDate)attributeValue).Definition.LongName) ?
               ((AttributeValueDate)attributeValue).Definition.LongName : ((AttributeValueDate)attributeValue).Definition.Identifier;
         }

         if (attributeValue is AttributeValueEnumeration)
         {
            return !string.IsNullOrWhiteSpace(((AttributeValueEnumeration)attributeValue).Definition.LongName) ?
               ((AttributeValueEnumeration)attributeValue).Definition.LongName : ((AttributeValueEnumeration)attributeValue).Definition.Identifier;
         }

         if (attributeValue is AttributeValueInteger)
         {
            return !string.IsNullOrWhiteSpace(((AttributeValueInteger)attributeValue).Definition.LongName) ?
               ((AttributeValueInteger)attributeValue).Definition.LongName : ((AttributeValueInteger)attributeValue).Definition.Identifier;
         }

         if (attributeValue is AttributeValueReal)
         {
            return !string.IsNullOrWhiteSpace(((AttributeValueReal)attributeValue).Definition.LongName) ?
               ((AttributeValueReal)attributeValue).Definition.LongName : ((AttributeValueReal)attributeValue).Definition.Identifier;
         }

         if (attributeValue is AttributeValueString)
         {
            return !string.IsNullOrWhiteSpace(((AttributeValueString)attributeValue).Definition.LongName) ?
               ((AttributeValueString)attributeValue).Definition.LongName : ((AttributeValueString)attributeValue).Definition.Identifier;
         }

         if (attributeValue is AttributeValueXHTML)
         {
            return !string.IsNullOrWhiteSpace(((AttributeValueXHTML)attributeValue).Definition.LongName) ?
               ((AttributeValueXHTML)attributeValue).Definition.LongName : ((AttributeValueXHTML)attributeValue).Definition.Identifier;
         }

         // Reached for null input and for any subtype not listed above; callers get an empty name
         // rather than an exception.
         return string.Empty;
      }

      /// <summary>
      /// Gets the value.
      /// </summary>
      /// <param name="attributeValue">The attribute value.</param>
      internal static object GetValue(AttributeValue attributeValue)
      {
         // Returns the typed payload boxed as object: bool, DateTime, the integer and real values,
         // string, the first enumeration LongName, or XHTML markup.
         if (attributeValue is AttributeValueBoolean)
         {
            return ((AttributeValueBoolean)attributeValue).TheValue;
         }
         if (attributeValue is AttributeValueDate)
         {
            return ((AttributeValueDate)attributeValue).TheValue;
         }
         if (attributeValue is AttributeValueEnumeration)
         {
            // Only the first selected enumeration value is used; further selected values are
            // ignored.
            var firstEnumValue = ((AttributeValueEnumeration)attributeValue).Values.FirstOrDefault();
            if (firstEnumValue != null)
            {
               return firstEnumValue.LongName;
            }
         }
         // An enumeration with no selected values falls through the remaining type checks and ends
         // at the final null return.
         if (attributeValue is AttributeValueInteger)
         {
            return ((AttributeValueInteger)attributeValue).TheValue;
         }
         if (attributeValue is AttributeValueReal)
         {
            return ((AttributeValueReal)attributeValue).TheValue;
         }
         if (attributeValue is AttributeValueString)
         {
            return ((AttributeValueString)attributeValue).TheValue;
         }
         if (attributeValue is AttributeValueXHTML)
         {
            var attrValueXHTML = (AttributeValueXHTML)attributeValue;
            // The original XHTML value takes precedence; TheValue is used only when no original
            // value is present.
            if (attrValueXHTML.TheOriginalValue == null)
            {
               return attrValueXHTML.TheValue.Value;
            }
            else
            {
               return attrValueXHTML.TheOriginalValue.Value;
            }
         }

         // Null input and unlisted subtypes both give null.
         return null;
      }

      /// <summary>
      /// Verifies that the value is no complex value.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <param name="reqIfIdentifier">The ReqIf-Identifier of the attribute value.</param>
      /// <param name="domainElementPropertyName">The name of the domain element property.</param>
      internal static void VerifyIsSimpleValueType(AttributeValue value, string reqIfIdentifier, string domainElementPropertyName)
      {
         // Null passes without error. Enumeration and any other subtype not named here is treated
         // as complex: it is logged and rejected.
         if (value != null
            && !(value is AttributeValueBoolean)
            && !(value is AttributeValueDate)
            && !(value is AttributeValueInteger)
            && !(value is AttributeValueReal)
            && !(value is AttributeValueString)
            && !(value is AttributeValueXHTML))
         {
            LogError(string.Format("The mapping is invalid. The complex ReqIF property '{0}' can not be mapped to the simple property '{1}'.", reqIfIdentifier, domainElementPropertyName));
            // The exception text is a fixed key, not the logged message, so the identifiers of the
            // bad mapping appear only in the log.
            throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_InvalidMappings");
         }
      }

      /// <summary>
      /// Single point through which this class writes errors to the logger.
      /// </summary>
      private static void LogError(string message)
      {
         _logger.Error(message);
      }

      /// <summary>
      /// Compares the values of a ReqIF-AttributeValue and the target value of a domain element property.
      /// </summary>
      /// <param name="sourceValue">The attribute value.</param>
      /// <param name="targetValue">The target value.</param>
      /// <param name="isTargetRTF">if set to <c>true</c> the target value is a RTF value.</param>
      internal static bool AreSimpleValuesEqual(AttributeValue sourceValue, object targetValue, bool isTargetRTF, bool isRequirement, ReqIfExportImport exportImport)
      {
         // Null and the empty string both count as an empty target; other types are never empty
         // here, even when they hold a default value.
         bool isTargetValueEmpty = targetValue == null
            || (targetValue is string && string.IsNullOrEmpty((string)targetValue));

         // A missing source matches only an empty target, so null vs "" returns true but null vs 0
         // returns false.
         if (sourceValue == null)
         {
            return isTargetValueEmpty;
         }
         // A present source never matches a null target, even when the source itself holds an
         // empty string.
         if (targetValue == null)
         {
            return false;
         }

         // Conversion and cast failures are caught and reported as not equal; for example a
         // boolean source against the target "abc" makes Convert.ToBoolean throw, which yields
         // false. An integer source of 5 against the target "5" converts to 5 and yields true.
         try
         {
            if (sourceValue is AttributeValueBoolean)
            {
               return ((AttributeValueBoolean)sourceValue).TheValue == Convert.ToBoolean(targetValue);
            }
            if (sourceValue is AttributeValueDate)
            {
               return ((AttributeValueDate)sourceValue).TheValue == Convert.ToDateTime(targetValue);
            }
            if (sourceValue is AttributeValueInteger)
            {
               return ((AttributeValueInteger)sourceValue).TheValue == Convert.ToInt64(targetValue);
            }
            if (sourceValue is AttributeValueReal)
            {
               return ((AttributeValueReal)sourceValue).TheValue == Convert.ToDouble(targetValue);
            }
            if (sourceValue is AttributeValueString)
            {
               // The cast throws for a non-string target, and the catch below turns that into
               // false; values are compared ordinally with no trimming.
               return ((AttributeValueString)sourceValue).TheValue == (string)targetValue;
            }
            if (sourceValue is AttributeValueXHTML)
            {
               var sourceXHTML = (AttributeValueXHTML)sourceValue;
               // A non-string target makes this cast throw, and the catch turns that into false.
               var targetString = (string)targetValue;

               // Extract source XHTML string
               string sourceString = string.Empty;
               if (sourceXHTML.TheOriginalValue != null)
               {
                  sourceString = sourceXHTML.TheOriginalValue.Value;
               }
               else if (sourceXHTML.TheValue != null)
               {
                  sourceString = sourceXHTML.TheValue.Value;
               }

               // Remove XHTML namespace to avoid namespace errors.
               sourceString = XmlHelper.RemoveXhtmlNamespace(sourceString);

               // Check if both are empty
               if (string.IsNullOrEmpty(targetString) && string.IsNullOrEmpty(sourceString))
               {
                  return true;
               }
               // Check whether one is empty
               if (string.IsNullOrEmpty(targetString) || string.IsNullOrEmpty(sourceString))
               {
                  return false;
               }

               // If source is requirement, we have to replace the placeholder
               if (isRequirement)
               {
                  // Requirement markup is run through ReplaceXHTMLObjects before comparison so
                  // that it is compared in the same form as the stored target text.
                  sourceString = exportImport.ReplaceXHTMLObjects(sourceString);
               }

               if (isTargetRTF)
               {
                  // For an RTF target, the source HTML is converted to RTF with the export's
                  // default font family and size, and the result is compared as exact text, so any
                  // difference in font or formatting output counts as a change.
                  return RtfConverter.ConvertFromHtml(sourceString, exportImport.DefaultFont.FontFamily, exportImport.DefaultFont.FontSize) == targetString;
               }
               else
               {
                  return sourceString == targetString;
               }
            }

            // Enumeration and unlisted subtypes are never reported equal by this method.
            return false;
         }
         catch
         {
            return false;
         }
      }

      /// <summary>
      /// Finds the AttributeValue for the given identifier.
      /// </summary>
      /// <param name="attributeValues">The attribute values.</param>
      /// <param name="identifier">The identifier.</param>
      internal static AttributeValue FindAttributeValue(IEnumerable<AttributeValue> attributeValues, string identifier)
      {
         // Linear search that returns the first value whose definition Identifier matches exactly
         // (case-sensitive); later duplicates are never returned.
         foreach (var value in attributeValues)
         {
            if (value is AttributeValueBoolean)
            {
               if (((AttributeValueBoolean)value).Definition.Identifier == identifier)
               {
                  return value;
               }
            }
            else if (value is AttributeValueDate)
            {
               if (((AttributeValueDate)value).Definition.Identifier == identifier)
               {
                  return value;
               }
            }
            else if (value is AttributeValueEnumeration)
            {
               if (((AttributeValueEnumeration)value).Definition.Identifier == identifier)
               {
                  return value;
               }
            }
            else if (value is AttributeValueInteger)
            {
               if (((AttributeValueInteger)value).Definition.Identifier == identifier)
               {
                  return value;
               }
            }
            else if (value is AttributeValueReal)
            {
               if (((AttributeValueReal)value).Definition.Identifier == identifier)
               {
                  return value;
               }
            }
            else if (value is AttributeValueString)
            {
               if (((AttributeValueString)value).Definition.Identifier == identifier)
               {
                  return value;
               }
            }
            else if (value is AttributeValueXHTML)
            {
               if (((AttributeValueXHTML)value).Definition.Identifier == identifier)
               {
                  return value;
               }
            }
         }

         // Null when nothing matches, including an empty sequence and values of unlisted subtypes.
         return null;
      }

      /// <summary>
      /// Convenience overload for callers that only need the boolean; it discards the ReqIF value
      /// produced by the main overload.
      /// </summary>
      internal static bool ArePropertyValuesEqual(AttributeValue attributeValue, AttributeDefinitionMappingViewData attributeMapping, IProperty property, ReqIfExportImport exportImport)
      {
         object reqIfAttributeValue;
         return ArePropertyValuesEqual(attributeValue, property, attributeMapping, exportImport, out reqIfAttributeValue);
      }

      /// <summary>
      /// Compares the value of an ReqIF-AttributeValue with the value of an domain element property.
      /// </summary>
      /// <param name="attributeValue">The attribute value.</param>
      /// <param name="property">The property.</param>
      /// <exception cref="System.NotImplementedException"></exception>
      internal static bool ArePropertyValuesEqual(AttributeValue attributeValue, IProperty property, AttributeDefinitionMappingViewData attributeMapping, ReqIfExportImport exportImport, out object reqIfAttributeValue)
      {
         // The out value starts as an empty string, so every early false return, such as an
         // unmapped enumeration, still hands back a non-null value.
         reqIfAttributeValue = string.Empty;
         // A property that holds its enum default counts as "no value", so a missing ReqIF
         // attribute still matches it.
         bool isEmptyPropertyValue = PropertyHelper.IsEmpty(property);
         bool isDefaultEnumPropertyValue = IsDefaultEnumValue(property);
         if (attributeValue == null && (isEmptyPropertyValue || isDefaultEnumPropertyValue))
         {
            // Both are non-existent
            return true;
         }
         // An attribute is absent but the property holds a real value.
         if (attributeValue == null)
         {
            // Values are not equal
            return false;
         }

         // AreStringsEqual makes null and empty equal on both sides; anything else must match
         // exactly.
         if (attributeValue is AttributeValueString)
         {
            reqIfAttributeValue = ((AttributeValueString)attributeValue).TheValue;
            return AreStringsEqual(property.ValueAsString, ((AttributeValueString)attributeValue).TheValue);
         }

         if (attributeValue is AttributeValueBoolean)
         {
            reqIfAttributeValue = ((AttributeValueBoolean)attributeValue).TheValue;
            return property.ValueAsBool == ((AttributeValueBoolean)attributeValue).TheValue;
         }

         if (attributeValue is AttributeValueDate)
         {
            // For example 10:15:30.450 becomes 10:15:30.000 before it is compared and returned.
            DateTime reqIfDate = ((AttributeValueDate)attributeValue).TheValue;
            reqIfDate = reqIfDate.AddMilliseconds(-reqIfDate.Millisecond); // Remove milliseconds as they are not transferred or saved in the database
            reqIfAttributeValue = reqIfDate;
            return property.ValueAsDateTime == reqIfDate;
         }

         if (attributeValue is AttributeValueInteger)
         {
            reqIfAttributeValue = ((AttributeValueInteger)attributeValue).TheValue;
            return property.ValueAsLong == ((AttributeValueInteger)attributeValue).TheValue;
         }

         if (attributeValue is AttributeValueEnumeration)
         {
            var attrValueEnum = (AttributeValueEnumeration)attributeValue;
            // Without enum value mappings or any selected ReqIF value there is nothing to
            // translate, so the values are reported as different.
            if (attributeMapping.EnumValueMappings == null || !attrValueEnum.Values.Any())
            {
               // Mapped EnumValue is not found
               return false;
            }
            var firstEnumValue = attrValueEnum.Values.First();
            // The ReqIF enum value is matched to its mapping by its identifier; only the first
            // selected value takes part.
            var enumValueMapping = attributeMapping.EnumValueMappings.Items.FirstOrDefault(cur => cur.EnumValueIdentifier == firstEnumValue.Identifier);
            if (enumValueMapping == null)
            {
               return false;
            }

            var enumPropType = property.PropertyType as IEnumPropertyType;
            if (enumPropType != null)
            {
               // The out value prefers the name of the mapped domain enum value and falls back to
               // the ReqIF LongName when the property is not enum-typed or the Uuid matches no
               // value.
               var enumPropTypeValue = enumPropType.GetSortedValues().FirstOrDefault(cur => AreEqual(cur.Uuid, enumValueMapping.EnumPropertyTypeValueUuid));
               reqIfAttributeValue = enumPropTypeValue != null ? enumPropTypeValue.Name : firstEnumValue.LongName;
            }
            else
            {
               reqIfAttributeValue = firstEnumValue.LongName;
            }
            // Equal only when the property holds an enum value whose Uuid parses equal to the
            // mapped Uuid string.
            return enumValueMapping != null && property.ValueAsEnumValue != null &&
               AreEqual(property.ValueAsEnumValue.Uuid, enumValueMapping.EnumPropertyTypeValueUuid);
         }

         if (attributeValue is AttributeValueReal)
         {
            reqIfAttributeValue = ((AttributeValueReal)attributeValue).TheValue;
            return property.ValueAsDouble == ((AttributeValueReal)attributeValue).TheValue;
         }

         if (attributeValue is AttributeValueXHTML)
         {
            var attrValueXhtml = (AttributeValueXHTML)attributeValue;
            string valueString = property.ValueAsString;
            // RTF property text is converted to HTML and stripped of head and body tags so that it
            // can be compared with the XHTML fragment; plain text is compared as it is.
            if (RtfConverter.IsRTF(valueString))
            {
               // Convert to HTML and remove unnecessary head and body tags (RTF -> HTML conversion adds them)
               valueString = RtfConverter.ConvertToHtml(valueString);
               valueString = XmlHelper.RemoveHtmlHeadAndBodyTags(valueString);
            }
            // Extract source XHTML string
            string attrValueXhtmlString = string.Empty;
            if (attrValueXhtml.TheOriginalValue != null)
            {
               attrValueXhtmlString = attrValueXhtml.TheOriginalValue.Value;
            }
            else if (attrValueXhtml.TheValue != null)
            {
               attrValueXhtmlString = attrValueXhtml.TheValue.Value;
            }

            // Remove XHTML namespace to avoid namespace errors.
            attrValueXhtmlString = XmlHelper.RemoveXhtmlNamespace(attrValueXhtmlString);

            // Placeholder replacement applies only when the property's parent element has the
            // requirement stereotype or a sub-stereotype.
            var isRequirement = IsRequirement(exportImport.Session, property.Parent);
            if (isRequirement)
            {
               attrValueXhtmlString = exportImport.ReplaceXHTMLObjects(attrValueXhtmlString);
            }

            reqIfAttributeValue = attrValueXhtmlString;
            return AreStringsEqual(valueString, attrValueXhtmlString);
         }

         // Reached only for an AttributeValue subtype not handled above.
         throw new NotImplementedException();
      }

      /// <summary>
      /// Determines whether the specified element is of the type requirement (or a type of it's sub-stereotypes).
      /// </summary>
      /// <param name="session">The session.</param>
      /// <param name="element">The element.</param>
      private static bool IsRequirement(RiaSession session, IElement element)
      {
         // Elements without a stereotype are never treated as requirements.
         if (element == null || element.StereoType == null)
         {
            return false;
         }

         // The requirement stereotype is looked up in the session, so the result depends on the
         // stereotypes known there; a sub-stereotype also counts.
         var requirementStereotype = session.GetGlobalStereoTypeByType(typeof(Requirement));
         return element.StereoType.IsStereotypeOrSubStereotypeOf(requirementStereotype);
      }

      /// <summary>
      /// Determines whether the selected value is the default value of the property.
      /// </summary>
      private static bool IsDefaultEnumValue(IProperty property)
      {
         // Only a property that currently holds an enum value can be at its enum default.
         if (property == null || property.ValueAsEnumValue == null)
         {
            return false;
         }

         var propertyType = property.PropertyType as IEnumPropertyType;
         if (propertyType == null)
         {
            return false;
         }

         // If DefaultValue is not itself an enumeration value (i.e. it's unset)
         // return true if the current value corresponds to the first value (= default value)
         var defaultValue = propertyType.DefaultValue;
         var defaultEnumValue = defaultValue != null ? defaultValue.ValueAsEnumValue : null;
         // The declared default is used when set; otherwise the first value in sorted order is the
         // default. For example, with sorted values Low, Medium, High and no default, a property
         // holding Low returns true. Values are compared by reference.
         return property.ValueAsEnumValue == (defaultEnumValue ?? propertyType.GetSortedValues().FirstOrDefault());
      }

      private static bool AreEqual(Guid guid, string guidString)
      {
         Guid guid2;
         // A string that does not parse as a Guid never matches, so a bad Uuid in a mapping makes
         // every comparison false.
         return Guid.TryParse(guidString, out guid2) && guid == guid2;
      }

      private static bool AreStringsEqual(string source, string target)
      {
         // Treats null and empty as the same value; otherwise the comparison is ordinal and
         // case-sensitive.
         if (string.IsNullOrEmpty(source) && string.IsNullOrEmpty(target))
         {
            return true;
         }

         return source == target;
      }

      /// <summary>
      /// Sets the value of the given AttributeValue to the given PropertyValue of the domain element.
      /// </summary>
      /// <param name="attributeValue">The attribute value.</param>
      public static bool SetStereotypePropertyValue(RiaSession session, IProperty property, AttributeValue attributeValue, AttributeDefinitionMappingViewData attributeMapping)
      {
         // The property and the mapping are checked first, so a null one throws even when
         // attributeValue is also null.
         if (property == null)
         {
            throw new ArgumentNullException("property");
         }

         if (attributeMapping == null)
         {
            throw new ArgumentNullException("attributeMapping");
         }

         // False means nothing was written; a true result is returned for every handled subtype
         // after its branch.
         if (attributeValue == null)
         {
            return false;
         }

         if (attributeValue is AttributeValueString)
         {
            // A null ReqIF string is stored as an empty string rather than null.
            property.ValueAsString = ((AttributeValueString)attributeValue).TheValue ?? string.Empty;
         }
         else if (attributeValue is AttributeValueBoolean)
         {
            property.ValueAsBool = ((AttributeValueBoolean)attributeValue).TheValue;
         }
         else if (attributeValue is AttributeValueDate)
         {
            property.ValueAsDateTime = ((AttributeValueDate)attributeValue).TheValue;
         }
         else if (attributeValue is AttributeValueInteger)
         {
            property.ValueAsLong = ((AttributeValueInteger)attributeValue).TheValue;
         }
         else if (attributeValue is AttributeValueEnumeration)
         {
            // A non-enum property cannot take an enumeration value, so the method reports nothing
            // written.
            var propertyType = property.PropertyType as IEnumPropertyType;
            if (propertyType == null)
            {
               return false;
            }
            var firstValue = ((AttributeValueEnumeration)attributeValue).Values.FirstOrDefault();
            if (firstValue == null)
            {
               return false;
            }
            // When no enum value mapping matches, the property is left unchanged but the method
            // still returns true.
            var enumValueMapping = attributeMapping.EnumValueMappings == null ? null : attributeMapping.EnumValueMappings.Items.FirstOrDefault(cur => cur.EnumValueIdentifier == firstValue.Identifier);
            if (enumValueMapping != null)
            {
               // If the mapped Uuid matches none of the sorted values, FirstOrDefault yields null
               // and the property's enum value is set to null.
               property.ValueAsEnumValue = propertyType.GetSortedValues().FirstOrDefault(cur => AreEqual(cur.Uuid, enumValueMapping.EnumPropertyTypeValueUuid));
            }
         }
         else if (attributeValue is AttributeValueReal)
         {
            property.ValueAsDouble = ((AttributeValueReal)attributeValue).TheValue;
         }
         else if (attributeValue is AttributeValueXHTML)
         {
            var attrValueXHTML = (AttributeValueXHTML)attributeValue;
            // Unlike GetValue, an empty original value also falls back to TheValue, not only a
            // missing one.
            var value = attrValueXHTML.TheOriginalValue != null ? attrValueXHTML.TheOriginalValue.Value : string.Empty;
            if (string.IsNullOrEmpty(value))
            {
               value = attrValueXHTML.TheValue != null ? attrValueXHTML.TheValue.Value : string.Empty;
            }

            // The stored text keeps the markup but without the XHTML namespace; a null result
            // becomes an empty string.
            property.ValueAsString = XmlHelper.RemoveXhtmlNamespace(value) ?? string.Empty;
         }
         else
         {
            // Any subtype not handled above throws instead of returning false.
            throw new NotImplementedException();
         }

         return true;
      }

      /// <summary>
      /// Determines whether the specified attribute mapping has a definition for a domain element property.
      /// </summary>
      internal static bool IsMappedToDomainElementProperty(AttributeDefinitionMappingViewData mapping)
      {
         // A mapping targets a domain property exactly when it names one; a null, empty or
         // whitespace name means it does not.
         if (mapping == null)
         {
            return false;
         }

         return !string.IsNullOrWhiteSpace(mapping.PropertyName);
      }

      /// <summary>
      /// Determines whether the specified attribute mapping has a definition for a property type.
      /// </summary>
      internal static bool IsMappedToPropertyType(AttributeDefinitionMappingViewData mapping)
      {
         // A missing or empty Uuid means the mapping has no property type.
         if (mapping == null || string.IsNullOrEmpty(mapping.PropertyTypeUuid))
         {
            return false;
         }

         Guid propertyTypeUuid;
         // The Uuid must also parse as a Guid; for example "abc" gives false.
         return Guid.TryParse(mapping.PropertyTypeUuid, out propertyTypeUuid);
      }

      /// <summary>
      /// Gets the default value of the AttributeDefinition.
      /// </summary>
      /// <param name="attributeDefinition">The attribute definition.</param>
      internal static AttributeValue GetDefaultValue(AttributeDefinition attributeDefinition)
      {
         // Null definitions give null, so the overload below can pass an unmatched lookup straight
         // through.
         if (attributeDefinition == null)
         {
            return null;
         }

         if (attributeDefinition is AttributeDefinitionBoolean)
         {
            return ((AttributeDefinitionBoolean)attributeDefinition).DefaultValue;
         }
         if (attributeDefinition is AttributeDefinitionDate)
         {
            return ((AttributeDefinitionDate)attributeDefinition).DefaultValue;
         }
         if (attributeDefinition is AttributeDefinitionInteger)
         {
            return ((AttributeDefinitionInteger)attributeDefinition).DefaultValue;
         }
         if (attributeDefinition is AttributeDefinitionEnumeration)
         {
            return ((AttributeDefinitionEnumeration)attributeDefinition).DefaultValue;
         }
         if (attributeDefinition is AttributeDefinitionReal)
         {
            return ((AttributeDefinitionReal)attributeDefinition).DefaultValue;
         }
         if (attributeDefinition is AttributeDefinitionString)
         {
            return ((AttributeDefinitionString)attributeDefinition).DefaultValue;
         }
         if (attributeDefinition is AttributeDefinitionXHTML)
         {
            return ((AttributeDefinitionXHTML)attributeDefinition).DefaultValue;
         }

         // A definition subtype without a branch here throws instead of returning null.
         throw new NotImplementedException();
      }

      /// <summary>
      /// Gets the default value of the AttributeDefinition defined by its identifier for the given spec type.
      /// </summary>
      /// <param name="specType">The spec type.</param>
      /// <param name="attributeDefinitionIdentifier">The attribute definition identifier.</param>
      internal static AttributeValue GetDefaultValue(SpecType specType, string attributeDefinitionIdentifier)
      {
         if (specType == null || string.IsNullOrEmpty(attributeDefinitionIdentifier))
         {
            return null;
         }

         // Matches the spec attribute by exact identifier; no match yields null and, through the
         // overload above, a null default.
         var attributeDefinition = specType.SpecAttributes.FirstOrDefault(cur => cur.Identifier == attributeDefinitionIdentifier);
         return GetDefaultValue(attributeDefinition);
      }

      /// <summary>
      /// Creates a new ReqIF-Identifier in the format "id_{Guid}".
      /// </summary>
      internal static string CreateNewReqIfIdentifier()
      {
         // Guid.ToString() gives the hyphenated 36-character form, so the result is "id_" plus 36
         // characters, 39 in all.
         return CreateNewReqIfIdentifier(Guid.NewGuid().ToString());
      }

      /// <summary>
      /// Creates a new ReqIF-Identifier from the given string in the format "id_{String}".
      /// </summary>
      internal static string CreateNewReqIfIdentifier(string identifier)
      {
         // The given string is prefixed as it is, with no check or change; a null argument yields
         // just "id_".
         return "id_" + identifier;
      }

      #endregion
   }
}
