/*
 * Static extension helpers for an import that resolve workflow states, create property types under
 * unique names and describe how each source property type maps onto a target. Creation runs
 * through CreatePropertyType, which picks a free name from a caller-owned name list and hands off
 * to the simple or enum creator. Both creators save through the given RiaSession and append the
 * chosen name to that list, so later calls in the same run avoid it. The mapping builders produce
 * ImportedPropertyTypeInfo records that flag when an existing target's default differs from the
 * source. The rest are small utilities: day-to-tick conversion, dictionary merging, batching,
 * quiet rollback, session identity and plain-text-to-RTF conversion.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

#endregion

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
    internal static class MappingUtils
    {
        internal static IState GetState(
            this StereoTypeInfo stereotypeInfo,
            RiaSession localSession,
            string productIncrementSateName,
            IDictionary<string, IState> stateCache)
        {
            // Null results are cached too, so a name with no state is looked up against the
            // session only once per cache. Keys match under the dictionary's own comparer, while
            // the inner lookup ignores case.
            if (stateCache.TryGetValue(productIncrementSateName, out IState   state))
                return state;

            state = stereotypeInfo.GetState(localSession, productIncrementSateName);
            stateCache.Add(productIncrementSateName, state);

            return state;
        }

        internal static IState GetState( this StereoTypeInfo stereotypeInfo, RiaSession localSession, string productIncrementSateName)
        {
            // With no available states at all, null is returned even when a DefaultState is set.
            if (  stereotypeInfo.AvailableStates is null
                  ||
                  !stereotypeInfo.AvailableStates.Any())
                return null;

            // Only the first case-insensitive key match is loaded; the stored value is the id
            // passed to the session.
            IState   result = stereotypeInfo.AvailableStates.Where( state => state.Key.Equals( productIncrementSateName, StringComparison.InvariantCultureIgnoreCase))
                                            .Select( state => localSession.Get<IState>( state.Value))
                                            .FirstOrDefault();

            // Falls back to DefaultState only when no name matched and a default exists; otherwise
            // the result, possibly null, is returned as is.
            if (   result != null
                   ||
                   !stereotypeInfo.DefaultState.HasValue)
                return result;

            return localSession.Get<IState>( stereotypeInfo.DefaultState.Value);
        }

        internal static bool TryMapPropertyTypeType( int bluePropertyType, out PropertyTypeType propertyTypeType)
        {
            // String is the out value for every path that does not set another type, including the
            // false return of the default branch.
            propertyTypeType = PropertyTypeType.PTT_STRINGPROPERTY;

            switch( bluePropertyType)
            {
                // Codes 0, 1, 14 and 15 fall through to the final return true and map to string;
                // 2, 3 and 8 map to boolean, enum and date-time; every other code returns false.
                case 0:
                case 1:
                    break;

                case 2:
                    propertyTypeType = PropertyTypeType.PTT_BOOLEANPROPERTY;
                    return true;

                case 3:
                    propertyTypeType = PropertyTypeType.PTT_ENUMPROPERTY;
                    return true;

                case 8:
                    propertyTypeType = PropertyTypeType.PTT_DATETIMEPROPERTY;
                    return true;

                case 14:
                case 15:
                    break;

                default :
                    return false;
            }

            return true;
        }

        internal static IEnumPropertyType CreateEnumPropertyType(
            this IStereoType stereoType,
            RiaSession session,
            PropertyTypeInfo sourcePropertyType,
            IList<string> knownPropertyTypeNames)
        {
            // The cast cannot fail here, because InitPropertyTypeInstance builds an
            // IEnumPropertyType whenever the type is the enum type.
            return stereoType.CreatePropertyType( session, sourcePropertyType, PropertyTypeType.PTT_ENUMPROPERTY, knownPropertyTypeNames)
                as IEnumPropertyType;
        }

        internal static IPropertyType CreatePropertyType(this IStereoType stereoType,
                                                         RiaSession       session,
                                                         PropertyTypeInfo sourcePropertyType,
                                                         PropertyTypeType type,
                                                         IList<string>    knownPropertyTypeNames)
        {
            IPropertyType result = null;

            string uniqueName = sourcePropertyType.Name;

            // Suffix counter for candidate names; it is also advanced after a successful creation,
            // which is harmless because the loop then ends.
            long numberedIndex = 0;

            while( result is null)
            {
                // Names compare ordinally and case-sensitively. With known names "Cost" and "Cost
                // (1)", the candidates run "Cost", "Cost (1)", "Cost (2)", and "Cost (2)" is
                // created. The loop ends only once a free name is found.
                if (!knownPropertyTypeNames.Any( i => i.Equals( uniqueName)))
                {
                    if (type == PropertyTypeType.PTT_ENUMPROPERTY)
                        result = stereoType.CreateEnumPropertyType( session, sourcePropertyType, uniqueName, knownPropertyTypeNames);
                    else
                        result = stereoType.CreateSimplePropertyType( session, sourcePropertyType, uniqueName, type, knownPropertyTypeNames);
                }

                numberedIndex++;
                uniqueName = GetDefaultName( sourcePropertyType.Name, numberedIndex);
            }

            return result;
        }

        public static IPropertyType CreateSimplePropertyType(this IStereoType stereoType,
                                                             RiaSession       session,
                                                             PropertyTypeInfo sourcePropertyType,
                                                             string           uniqueName,
                                                             PropertyTypeType type,
                                                             IList<string>    knownPropertyTypeNames)
        {
            // The property type is saved before its default value is created and saved.
            IPropertyType result = stereoType.InitPropertyTypeInstance( type, uniqueName);
            session.Save( result);
            
            // Registering the name here keeps later CreatePropertyType calls that share this list
            // from reusing it.
            knownPropertyTypeNames.Add( uniqueName);

            // Manage default value
            if (   !string.IsNullOrEmpty(sourcePropertyType.Default)
                   &&
                   sourcePropertyType.Type != 15)
            {
                // No enum branch is needed because CreatePropertyType sends enum types to
                // CreateEnumPropertyType. For source type code 15 no default is created at all.
                IProperty defaultProperty = result.CreateDefaultValue();
                switch (type)
                {
                    case PropertyTypeType.PTT_STRINGPROPERTY:
                        defaultProperty.ValueAsString = sourcePropertyType.Default;
                        break;

                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        // Only the exact text "0" gives false; "1", "false" or any other non-empty
                        // text gives true.
                        defaultProperty.ValueAsBool = sourcePropertyType.Default != "0";
                        break;

                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        // Parsed with the current culture; if parsing fails the default property
                        // is still saved, just without a date.
                        if (DateTime.TryParse(sourcePropertyType.Default, out DateTime dateTime))
                            defaultProperty.ValueAsDateTime = dateTime;
                        
                        break;
                }
                
                session.Save( defaultProperty);
            }

            return result;
        }

        public static IEnumPropertyType CreateEnumPropertyType(this IStereoType stereoType,
                                                               RiaSession       session,
                                                               PropertyTypeInfo sourcePropertyType,
                                                               string           uniqueName,
                                                               IList<string>    knownPropertyTypeNames)
        {
            var result = stereoType.InitPropertyTypeInstance(PropertyTypeType.PTT_ENUMPROPERTY, uniqueName) as IEnumPropertyType;
            // Saved first, so the values created below belong to a persisted enum property type.
            session.Save( result);

            int pos = 0;

            foreach( PropertyTypeValueInfo sourceValue in sourcePropertyType.EnumValues)
            {
                IEnumPropertyTypeValue enumValue = result.CreateValue( session, sourceValue.Name);

                // Positions are 1-based and follow the source order: the first value gets 1, the
                // second 2.
                enumValue.Position = ++pos;

                // The default is matched by source identifier, not by name, and points to the
                // value just created.
                if (sourceValue.Identifier == sourcePropertyType.DefaultValue)
                {
                    var defaultProperty = result.CreateDefaultValue();
                    defaultProperty.ValueAsEnumValue = enumValue;
                    
                    session.Save( defaultProperty);
                }
            }

            // The name is registered only after all values exist, which is unlike the simple
            // creator; it has the same effect for callers that share the list.
            knownPropertyTypeNames.Add( uniqueName);

            return result;
        }

        private static IPropertyType InitPropertyTypeInstance(this IStereoType stereoType,
                                                              PropertyTypeType type,
                                                              string           name)
        {
            // Only builds and links the instance to the stereotype; the callers save it.
            IPropertyType result =
                type == PropertyTypeType.PTT_ENUMPROPERTY
                    ? new IEnumPropertyType()
                    : new IPropertyType();

            result.Name   = name;
            result.Parent = stereoType;
            result.Type   = type;

            return result;
        }

        internal static bool CanBeTargetEnumPropertyType(this IPropertyType targetPropertyType,
                                                         PropertyTypeInfo   sourcePropertyType)
        {
            // Besides the source check, the target must be an enum type with the same value names
            // in the same order, compared case-sensitively; source [Low, High] against target
            // [High, Low] returns false.
            if (!sourcePropertyType.IsValidEnumPropertyType())
                return false;

            if (!( targetPropertyType is IEnumPropertyType targetEnumPropertyType))
                return false;

            if (targetEnumPropertyType.Values.Count != sourcePropertyType.EnumValues.Count)
                return false;

            for( int i = 0; i < targetEnumPropertyType.Values.Count; i++)
            {
                if (!string.Equals( sourcePropertyType.EnumValues[i].Name, targetEnumPropertyType.Values[i].Name))
                    return false;
            }

            return true;
        }

        internal static bool IsMetatypePropertyType(this PropertyTypeInfo propertyTypeInfo,
                                                    ImportedMetatypeInfo  importedMetatype)
        {
            // A source without a metatype identifier never belongs to any metatype.
            if (propertyTypeInfo.MetatypeIdentifier.HasValue)
                return propertyTypeInfo.MetatypeIdentifier.Value == importedMetatype.MetatypeId;
            return false;
        }

        internal static IList<string> GetPropertyTypeNames( this IStereoType contextStereoType,
                                                            IElement         contextProjectOrOrganization)
        {
            // Materialised as a List so the create methods can append newly used names to it.
            return contextStereoType
                   .GetContextPropertyTypes( contextProjectOrOrganization)
                   .Select( i => i.Name)
                   .ToList();
        }

        internal static bool IsTargetEnumPropertyType(this IPropertyType propertyType,
                                                      string             sourcePropertyTypeName)
        {
            return propertyType.IsTargetPropertyType<IEnumPropertyType>(
                sourcePropertyTypeName, PropertyTypeType.PTT_ENUMPROPERTY);
        }

        internal static bool IsTargetPropertyType<TEntityType>(this IPropertyType  propertyType,
                                                                string              sourcePropertyTypeName,
                                                                PropertyTypeType propertyTypeType)
            where TEntityType : IPropertyType
        {
            // The runtime type and the Type property are both checked, so an instance of the right
            // class with a different Type still fails.
            if (!( propertyType is TEntityType))
                return false;
                
            // Name must be unique and can get a default name in case of a conflict
            Regex regexName = new Regex( $@"^{Regex.Escape( sourcePropertyTypeName ?? string.Empty)}( \(\d+\))?$");

            return propertyType.Type == propertyTypeType && regexName.IsMatch( propertyType.Name);
        }

        internal static string GetDefaultName(string name, long index)
        {
            // For "Cost" and 3 this yields "Cost (3)", the form IsTargetPropertyType recognises.
            return $"{name} ({index})";
        }

        internal static ImportedPropertyTypeInfo GetPropertyTypeMapping(PropertyTypeInfo source,
                                                                        IPropertyType    target,
                                                                        PropertyTypeType propertyTypeType,
                                                                        bool             isNew)
        {
            // IsSameDefaultValue starts true and is cleared only when an existing target's default
            // differs; new targets are never compared.
            ImportedPropertyTypeInfo propertyTypeToImport = new ImportedPropertyTypeInfo
            {
                MetaPropertyTypeId = source.Identifier,
                PropertyTypeId     = target.Id,
                PropertyType       = propertyTypeType,
                IsNew              = isNew,
                IsSameDefaultValue = true
            };

            if (!isNew)
            {
                // Check default values
                bool storageHasDefaultValue = target.DefaultValue != null;
                switch (propertyTypeType)
                {
                    case PropertyTypeType.PTT_STRINGPROPERTY:

                        // Null or whitespace-only source defaults count as empty, and so does a
                        // missing target default; the two strings then compare ordinally.
                        string propertyDefaultValue = string.IsNullOrWhiteSpace(source.Default)
                                                          ? string.Empty
                                                          : source.Default;

                        string defaultValue = storageHasDefaultValue
                                                  ? target.DefaultValue.ValueAsString
                                                  : string.Empty;

                        if (!propertyDefaultValue.Equals(defaultValue))
                        {
                            propertyTypeToImport.SourceDefaultValue = propertyDefaultValue;
                            propertyTypeToImport.IsSameDefaultValue = false;
                        }
                        break;
                        
                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        // Same rule as in CreateSimplePropertyType: anything but "0", including a
                        // null source default, counts as true. A missing target default or an
                        // unset boolean counts as false, so a null source against an empty target
                        // records true as the differing value.
                        bool propertyDefaultValueAsBool = source.Default != "0";

                        bool defaultValueAsBool = storageHasDefaultValue && target.DefaultValue.ValueAsBool.HasValue
                                                      ? target.DefaultValue.ValueAsBool.Value
                                                      : false;
                        if (propertyDefaultValueAsBool != defaultValueAsBool)
                        {
                            propertyTypeToImport.SourceDefaultValue = propertyDefaultValueAsBool;
                            propertyTypeToImport.IsSameDefaultValue = false;
                        }
                        break;
                        
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        // Both sides are nullable. An unparsable or missing source date becomes
                        // null and equals a target without a default.
                        DateTime?  defaultDateTimeValue = storageHasDefaultValue
                                                    ? target.DefaultValue.ValueAsDateTime
                                                    : null;
                        DateTime? propertyDefaultDateTimeValue = null;
                        if (DateTime.TryParse( source.Default, out var propertyDateTime))
                            propertyDefaultDateTimeValue = propertyDateTime;

                        
                        if (defaultDateTimeValue != propertyDefaultDateTimeValue)
                        {
                            propertyTypeToImport.SourceDefaultValue = propertyDefaultDateTimeValue;
                            propertyTypeToImport.IsSameDefaultValue = false;
                        }
                        break;
                        
                    default:
                        // Enum types are handled by GetEnumPropertyTypeMapping, so they land here
                        // if passed in.
                        throw new NotImplementedException();
                }
            }

            return propertyTypeToImport;
        }

        internal static ImportedPropertyTypeInfo GetEnumPropertyTypeMapping(PropertyTypeInfo source,
                                                                            IEnumPropertyType target,
                                                                            bool isNew)
        {
            ImportedPropertyTypeInfo propertyTypeToImport = new ImportedPropertyTypeInfo
            {
                MetaPropertyTypeId = source.Identifier,
                PropertyTypeId     = target.Id,
                IsNew              = isNew,
                PropertyType       = PropertyTypeType.PTT_ENUMPROPERTY,
                IsSameDefaultValue = true
            };

            long? enumDefaultValueId         = null;
            long? currentEnumDefaultValueId = null;
            
            // The current default id stays null when the target has no default or the default
            // holds no enum value.
            if (   target.DefaultValue != null
                   &&
                   target.DefaultValue.ValueAsEnumValue != null)
                currentEnumDefaultValueId = target.DefaultValue.ValueAsEnumValue.Id;

            foreach( var sourceValue in source.EnumValues)
            {
                // Target values are matched to source values by exact name, so every source name
                // is expected to exist in the target, as after CanBeTargetEnumPropertyType passed
                // or after CreateEnumPropertyType built it from this source.
                var value = target.Values.FirstOrDefault( i => i.Name.Equals( sourceValue.Name));
                
                propertyTypeToImport.EnumValuesMap.Add(sourceValue.Identifier, value.Id);

                // Set default value id
                if (sourceValue.Identifier == source.DefaultValue)
                {
                    enumDefaultValueId = value.Id;
                    propertyTypeToImport.EnumDefaultValue = value.Id;
                }
            }

            // For existing targets, the default counts as changed when the translated id differs
            // from the current one, including null against a set value.
            if ( !isNew && enumDefaultValueId != currentEnumDefaultValueId)
            {
                propertyTypeToImport.SourceDefaultValue = source.DefaultValue;
                propertyTypeToImport.IsSameDefaultValue = false;
            }

            return propertyTypeToImport;
        }

        /// <summary>
        /// The value is in days of eight hours and the result is in ticks. "1.5" gives 1.5 × 8 ×
        /// 36,000,000,000 = 432,000,000,000 ticks.
        /// </summary>
        internal static long GetAsManDays(this string value, long defaultValue)
        {
            // An empty value returns defaultValue unconverted, while unparsable text gives 0
            // ticks.
            if (string.IsNullOrEmpty(value))
                return defaultValue;
            
            double result;
            // The invariant culture means "1.5" parses as one and a half on any machine locale,
            // while "1,5" does not parse and gives 0.
            bool isOk = double.TryParse( value,
                                         NumberStyles.Float,
                                         CultureInfo.InvariantCulture,
                                         out result);
                
            if (! isOk)
                result = 0;

            // Convert.ToInt64 rounds to the nearest tick, with halves going to the even number.
            return Convert.ToInt64( result * TimeSpan.TicksPerHour * 8);
        }

        internal static void AddRange<TKey, TValue>( this IDictionary<TKey, TValue> dictionary,
                                                     IDictionary<TKey, TValue> dictionaryToAdd)
        {
            // Null on either side, or nothing to add, makes this a no-op.
            if (   dictionary == null
                   ||
                   dictionaryToAdd == null
                   ||
                   !dictionaryToAdd.Any())
                return;

            // Existing keys win: merging {A:9, B:2} into {A:1} leaves {A:1, B:2}, with no
            // exception on duplicates.
            foreach ( var item in dictionaryToAdd.Where( kvp => !dictionary.ContainsKey( kvp.Key)))
            {
                dictionary.Add( item);
            }
        }

        /// <summary>
        /// Lazily yields consecutive chunks of size items; the last chunk holds the remainder.
        /// Seven items with size 3 give chunks of 3, 3 and 1, and an empty sequence yields nothing.
        /// </summary>
        internal static IEnumerable<IEnumerable<T>> Partition<T>(this IEnumerable<T> sequence, int size)
        {
            var list = new List<T>(size);

            foreach (var item in sequence)
            {
                list.Add(item);

                if (list.Count == size)
                {
                    yield return list;

                    // A fresh list after each yield keeps already returned chunks from being
                    // changed.
                    list = new List<T>(size);
                }
            }

            if (list.Count > 0)
            {
                yield return list;
            }
        }

        /// <summary>
        /// Any exception from Rollback is discarded, so callers can continue in a cleanup path.
        /// </summary>
        internal static void TryRollback( this RiaSession session)
        {
            try
            {
                session.Rollback();
            }
            catch(Exception)
            {

            }
        }
        /// <summary>
        /// Requires a session backed by NHibernateSession; any other implementation makes the cast
        /// throw InvalidCastException. The result is a hash of the session id, so distinct sessions
        /// can share a value.
        /// </summary>
        internal static int GetSessionId(RiaSession session)
        {
            return ((NHibernateSession)session.PlatformSpecificSession).NHibernateISession.GetSessionImplementation().SessionId.GetHashCode();
        }

        internal static string GetAsRtf(this string stringToConvert)
        {
            // Null becomes empty text, which is then converted like any other plain text.
            if (stringToConvert == null)
                stringToConvert = string.Empty;

            // Text that already starts with an RTF header is returned unchanged.
            if (stringToConvert.StartsWith( @"{\rtf"))
                return stringToConvert;

            // The temporary document sets the Calibri font and the 11 pt size that the saved RTF
            // carries.
            FlowDocument tempFlowDoc = new FlowDocument {FontFamily = new FontFamily( "Calibri"),
                                                         FontSize = FontSize};
            TextRange tr = new TextRange( tempFlowDoc.ContentStart, tempFlowDoc.ContentEnd);

            bool success = false;
            string rtf = string.Empty;

            try
            {
                // Convert given string into plain text.
                using(MemoryStream stream = new MemoryStream( Encoding.UTF8.GetBytes( stringToConvert)))
                {
                    // Loading as DataFormats.Text inserts the input as literal text, so braces or
                    // backslashes are escaped in the RTF output.
                    tr.Load( stream, DataFormats.Text);
                }


                // Convert the plain text into RTF content.
                using( MemoryStream stream = new MemoryStream())
                {
                    tr.Save( stream, DataFormats.Rtf);

                    // Rewinds the stream so the reader starts at the beginning of the RTF just
                    // written.
                    stream.Position = 0;
                    rtf = new StreamReader( stream).ReadToEnd();
                    success = true;
                }
            }
            catch (Exception)
            {}

            // On any failure during load or save, the original text is returned instead of RTF.
            if (!success)
                return stringToConvert;

            return rtf;
        }

        /// <summary>
        /// FontSizeConverter turns points into device-independent units, so 11 pt becomes 11 × 96 /
        /// 72 ≈ 14.67.
        /// </summary>
        private static readonly double FontSize = (double)new FontSizeConverter().ConvertFromString( "11 pt");
    }
}
