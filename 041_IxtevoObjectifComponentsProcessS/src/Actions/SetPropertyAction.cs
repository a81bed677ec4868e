/*
 * Implements a process state machine action that writes one property on the element a transition
 * runs against. GetAction describes the action for configuration: it collects candidate property
 * names into one "Property" choice list, first from the writable reflected properties of the
 * entity types behind the machine's stereotypes and then from the stereotypes' own typed
 * properties. It pairs that list with a free-text "Value" input. ExecuteAction reads the two
 * configured parameters back by the same ids and tries a matching reflected property on the
 * queried entity first; only if none accepts the value does it fall back to the stereotype
 * property of that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class SetPropertyAction : BaseAction
    {
        #region Parameters

        /// <summary>
        /// GetAction publishes the parameters under these ids and ExecuteAction looks the
        /// configured values up by them, so both must change together.
        /// </summary>
        private const string PARAMETER_PROPERTY = "Property";
        private const string PARAMETER_VALUE = "Value";

        public override string Name
        {
            get { return "SetPropertyAction"; }
        }

        /// <summary>
        /// Both arguments are ignored, so the action is offered for every state machine and
        /// stereotype set.
        /// </summary>
        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            return true;
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            // Created outside the try so that a failure still returns this shell. Its two
            // parameter collections stay empty in that case because they are only filled at the
            // end of the try.
            var processConfigurationTypeData = new ProcessConfigurationTypeData
                {
                    Id = Name,
                    FullTypeName = GetType().FullName,
                    AllowMultiple = true,
                    StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                    InputParameter = new ViewDataCollection<InputParameterData>(),
                    SupportedInvokeTypes = SupportedInvokeTypes.ToList()
                };

            try
            {
                var parameterList = new StaticParameterListData
                    {
                        Id = PARAMETER_PROPERTY,
                        StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
                    };

                // Needed by the second loop, where stereotype property types are resolved against
                // this element context.
                var context = stateMachine.GetElementContext(session);

                var stereoTypes = stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType).ToList();
              
                // Each distinct type name is scanned once, so several stereotypes mapping to the
                // same entity type don't repeat the reflection pass. Names that EntityService
                // cannot resolve to a known entity or wrapper type are skipped.
                foreach (string fullName in stereoTypes.Select(stereo => stereo.GetObjectifType()).Distinct())
                {
                    Type knownType;
                    if (!EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(fullName, out knownType)) continue;

                    foreach (PropertyInfo propertyInfo in knownType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                    {
                        var propertyType = propertyInfo.PropertyType;
                        // Unwraps Nullable so that, for example, an int? property is tested as int
                        // and passes the type filter below.
                        if (propertyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            propertyType = propertyType.GetGenericArguments()[0];
                        }

                        // Only string, int, long, bool and DateTime properties are offered;
                        // double, decimal, enum, collection and reference-typed properties are
                        // left out.
                        if (propertyType != typeof(string) && propertyType != typeof(int) && propertyType != typeof(long) && propertyType != typeof(bool) && propertyType != typeof(DateTime)) continue;

                        var propertyAttribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
                        // A property without the attribute is allowed; one with it must be
                        // ReadWrite. ExecuteAction applies the same rule before writing, so the
                        // two checks should stay in step.
                        if (propertyAttribute != null && propertyAttribute.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite) continue;
                        if (!propertyInfo.CanWrite) continue;

                        // Deduplicates by display name across all types and both loops. The first
                        // type that yields a name wins, and later properties with the same name,
                        // reflected or stereotype-defined, are not listed again.
                        if (
                            parameterList.StaticParameterListValues.Items.Any(
                                e => e.DisplayName == propertyInfo.Name)) continue;

                        // Key is the declaring type's full name and the property name joined by a
                        // pipe; a property Title declared on Ns.Task gives "Ns.Task|Title", with
                        // the bare name as the fallback text.
                        var localizationKeyInfo = new LocalizationKeyInfo(
                            String.Format("{0}|{1}", propertyInfo.DeclaringType.FullName, propertyInfo.Name), propertyInfo.Name, null);
                        // Only DateTime properties get the DateTime value kind; string, int, long
                        // and bool all use Text. Value and DisplayName are both the raw property
                        // name, which ExecuteAction later matches exactly.
                        var valueData = new ParameterListValueData
                            {
                                SubParameter = new ViewDataCollection<StaticParameterListData>(),
                                Value = propertyInfo.Name,
                                DisplayName = propertyInfo.Name,
                                LocalizationKeyInfos = new List<LocalizationKeyInfo> {localizationKeyInfo},
                                ValueKind =
                                    propertyType == typeof(DateTime)
                                        ? ConfigurationParameterValueKind.DateTime
                                        : ConfigurationParameterValueKind.Text
                            };

                        parameterList.StaticParameterListValues.Add(valueData);
                    }
                }

                // Runs after the reflected names, so a stereotype property that shares a name with
                // an entity property is dropped by the check below. This matches ExecuteAction,
                // which tries the reflected property first.
                foreach (var stereoType in stereoTypes)
                {
                    // Double and multi-enum properties are not offered here, although
                    // ExecuteAction has cases that can set them.
                    foreach (var propertyType in stereoType.GetPropertyTypes(context)
                                             .Where(p => p.Type == PropertyTypeType.PTT_STRINGPROPERTY ||
                                                         p.Type == PropertyTypeType.PTT_BOOLEANPROPERTY ||
                                                         p.Type == PropertyTypeType.PTT_ENUMPROPERTY ||
                                                         p.Type == PropertyTypeType.PTT_NUMERICPROPERTY ||
                                                         p.Type == PropertyTypeType.PTT_DATEPROPERTY ||
                                                         p.Type == PropertyTypeType.PTT_DATETIMEPROPERTY ||
                                                         p.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY))
                    {
                        // Same name-based dedup as above; entries from this loop carry no
                        // localization key info.
                        if (parameterList.StaticParameterListValues.Items.Any(
                            e => e.DisplayName == propertyType.Name)) continue;

                        var valueData = new ParameterListValueData
                        {
                            SubParameter = new ViewDataCollection<StaticParameterListData>(),
                            Value = propertyType.Name,
                            DisplayName = propertyType.Name
                        };

                        // Date and datetime stereotype properties map to their own value kinds;
                        // every other accepted kind, including boolean, enum and numeric, is
                        // presented as Text.
                        if (propertyType.Type == PropertyTypeType.PTT_DATEPROPERTY)
                        {
                            valueData.ValueKind = ConfigurationParameterValueKind.Date;
                        }
                        else if (propertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
                        {
                            valueData.ValueKind = ConfigurationParameterValueKind.DateTime;
                        }
                        else
                        {
                            valueData.ValueKind = ConfigurationParameterValueKind.Text;
                        }
                        parameterList.StaticParameterListValues.Add(valueData);
                    }
                }

                // A single text input with an empty default carries the value for whichever
                // property is chosen.
                var inutData = new InputParameterData
                    {
                        Type = InputParameterType.Text,
                        Id = PARAMETER_VALUE,
                        Value = string.Empty
                    };

                // Added only after both loops finish, so an exception anywhere above leaves both
                // collections empty rather than holding a partial list.
                processConfigurationTypeData.StaticParameterList.Add(parameterList);
                processConfigurationTypeData.InputParameter.Add(inutData);
            }
            catch (Exception)
            {}

            return processConfigurationTypeData;
        }

        /// <summary>
        /// Applies the configured value to one property of contextElement. It returns without
        /// change when there is no element or when either parameter is missing. Every exception,
        /// including the format exceptions thrown below, is caught at the end, so a bad value stops
        /// the call at that point and nothing is reported to the caller.
        /// </summary>
        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition,
                                           IStateMachineAction actionEntity,
                                           ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            if (contextElement == null)
            {
                return;
            }

            var parameterName = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_PROPERTY);
            if (parameterName == null) return;

            var parameterValue = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_VALUE);
            if (parameterValue == null) return;

            try
            {
                // Loads the entity for the element through its id. Reflection below runs on the
                // runtime type of this object, so its public instance properties are the ones
                // considered.
                var action = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement));

                string propertyName = (string) parameterName.Value;
                var propertyValue = parameterValue.Value;

                //set or update property
                foreach (PropertyInfo propertyInfo in action.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Case-sensitive exact match against the name chosen from GetAction's list.
                    if (propertyInfo.Name != propertyName) continue;

                    QueryAccessRestrictionAttribute attribute = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);

                    // Same access rule as GetAction. If the matching property is restricted or has
                    // no setter, the loop ends without returning and control falls through to the
                    // stereotype property of the same name.
                    if (attribute == null || (attribute.QueryAccessRestrictionKind == QueryAccessRestrictionKind.ReadWrite))
                    {
                        if (propertyInfo.CanWrite)
                        {
                            // The value is turned into text and converted to the property's type
                            // by GetParsedValue. The return skips the stereotype path entirely.
                            propertyInfo.SetValue(action, GetParsedValue(propertyInfo, propertyValue.ToString()), null);
                            return;
                        }
                    }
                }

                var context = contextElement.GetElementContext(session);

                // A name the stereotype doesn't define either ends the action with nothing
                // written.
                var property = contextElement.StereoType.GetPropertyTypeByName(propertyName, context);
                if (property == null) return;

                var propertyDefaultValue = contextElement.StereoType.GetPropertyTypeDefaultValueAsString(propertyName,
                                                                                                             context);

                // For kinds other than date and datetime, writing the default value is skipped
                // when the element holds no stored property of that name, so no record is created
                // just to hold the default. Example: default "false", value "false" and no stored
                // property returns here; if a stored "true" exists, it is overwritten with false.
                if (property.Type != PropertyTypeType.PTT_DATEPROPERTY && property.Type != PropertyTypeType.PTT_DATETIMEPROPERTY)
                {
                    var existingProperty = contextElement.AllProperties
                                                         .FirstOrDefault(p => p.PropertyType.Name.Equals(propertyName));

                    if (propertyValue.ToString().Equals(propertyDefaultValue) && existingProperty == null) return;
                }

                switch (property.Type)
                {
                    // bool.TryParse accepts only "true" or "false", in any letter case and with
                    // surrounding whitespace; text such as "1" or "yes" fails.
                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        bool boolValue;
                        if (bool.TryParse(propertyValue.ToString(), out boolValue))
                        {
                            contextElement.SetPropertyValueAsBool(session, propertyName, boolValue, context);
                        }
                        else
                        {
                            // Message text is "_MESSAGE_", a resource key and the property name
                            // joined by pipes; the outer catch absorbs it.
                            throw new Exception(
                                String.Format("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|{0}",
                                              propertyName));
                        }

                        break;
                    // The text must equal the name of one of the enum's values exactly; otherwise
                    // nothing is written and no exception is raised.
                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        string valueToSet = propertyValue.ToString();
                        var enumProperty = property.GetEnumPropertyType(session);
                        if (enumProperty != null && enumProperty.Values.Any(v => v.Name == valueToSet))
                        {
                            contextElement.SetPropertyValueAsEnumValue(session, propertyName, propertyValue.ToString(), context);
                        }

                        break;
                    case PropertyTypeType.PTT_NUMERICPROPERTY:
                        // Empty text clears the value by passing null. "42" is stored as 42, while
                        // "4.2" fails long.TryParse and throws.
                        if (propertyValue == null || String.IsNullOrEmpty(propertyValue.ToString()))
                        {
                            contextElement.SetPropertyValueAsLong(session, propertyName, null, context);
                        }
                        else
                        {
                            long intValue;
                            if (long.TryParse(propertyValue.ToString(), out intValue))
                            {
                                contextElement.SetPropertyValueAsLong(session, propertyName, intValue, context);
                            }
                            else
                            {
                                throw new Exception(
                                    String.Format(
                                        "_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{0}",
                                        propertyName));
                            }
                        }

                        break;
                    // double.TryParse uses the current culture, so the accepted decimal separator
                    // follows the thread's culture; empty text clears the value.
                    case PropertyTypeType.PTT_DOUBLEPROPERTY:
                        if (propertyValue == null || String.IsNullOrEmpty(propertyValue.ToString()))
                        {
                            contextElement.SetPropertyValueAsDouble(session, propertyName, null, context);
                        }
                        else
                        {
                            double doubleValue;
                            if (double.TryParse(propertyValue.ToString(), out doubleValue))
                            {
                                contextElement.SetPropertyValueAsDouble(session, propertyName, doubleValue, context);
                            }
                            else
                            {
                                throw new Exception(
                                    String.Format(
                                        "_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{0}",
                                        propertyName));
                            }
                        }

                        break;
                    // These kinds are stored as the given text without any parsing, so multi-enum
                    // values must already be in their stored string form.
                    case PropertyTypeType.PTT_STRINGPROPERTY:
                    case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    case PropertyTypeType.PTT_MULTIENUMPROPERTY:
                        contextElement.SetPropertyValueAsString(session, propertyName, propertyValue.ToString(),
                                                                context);

                        break;
                    // A null value deletes the stored property record through the session.
                    // Otherwise the text is tried with DateTime.TryParse and then with
                    // DateTimeExtensions.TryGetDate. Unlike the datetime case, seconds are kept.
                    case PropertyTypeType.PTT_DATEPROPERTY:

                        if (propertyValue == null)
                        {
                            var internalProperty = contextElement.GetProperty(propertyName, context);
                            if (internalProperty != null) session.Delete(internalProperty);
                        }
                        else
                        {
                            DateTime dateTimeValue;
                            if (DateTime.TryParse(propertyValue.ToString(), out dateTimeValue))
                            {
                                contextElement.SetPropertyValueAsDateTime(session, propertyName,
                                    dateTimeValue, context);
                            }
                            else
                            {
                                DateTime? date;
                                if (DateTimeExtensions.TryGetDate(propertyValue.ToString(), false, out date))
                                {
                                    // TryGetDate can succeed without a date; that is treated like
                                    // a null value and removes the stored property.
                                    if (!date.HasValue)
                                    {
                                        var internalProperty = contextElement.GetProperty(propertyName, context);
                                        if (internalProperty != null) session.Delete(internalProperty);
                                    }
                                    else
                                    {
                                        contextElement.SetPropertyValueAsDateTime(session, propertyName,
                                                                                  date.Value, context);
                                    }
                                }
                                else
                                {
                                    throw new Exception(
                                        String.Format(
                                            "_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{0}",
                                            propertyName));
                                }
                            }
                        }

                        break;
                    // Same two-step parsing and deletion rules as the date case, but seconds are
                    // cut off before storing.
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:

                        if (propertyValue == null)
                        {
                            var internalProperty = contextElement.GetProperty(propertyName, context);
                            if (internalProperty != null) session.Delete(internalProperty);
                        }
                        else
                        {
                            DateTime dateTimeValue;
                            if (DateTime.TryParse(propertyValue.ToString(), out dateTimeValue))
                            {
                                // Subtracting the seconds component drops them: 14:35:47 becomes
                                // 14:35:00. Milliseconds are not removed.
                                dateTimeValue = dateTimeValue.AddSeconds(-dateTimeValue.Second);
                                contextElement.SetPropertyValueAsDateTime(session, propertyName,
                                    dateTimeValue, context);
                            }
                            else
                            {
                                DateTime? date;
                                // Fallback parser for text DateTime.TryParse rejects; a success
                                // without a value clears the stored property, as in the date case.
                                if (DateTimeExtensions.TryGetDateTime(propertyValue.ToString(), false, out date))
                                {
                                    if (!date.HasValue)
                                    {
                                        var internalProperty = contextElement.GetProperty(propertyName, context);
                                        if (internalProperty != null) session.Delete(internalProperty);
                                    }
                                    else
                                    {
                                        date = date.Value.AddSeconds(-date.Value.Second);
                                        contextElement.SetPropertyValueAsDateTime(session, propertyName,
                                                                                  date.Value, context);
                                    }
                                }
                                else
                                {
                                    throw new Exception(
                                        String.Format(
                                            "_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{0}",
                                            propertyName));
                                }
                            }
                        }

                        break;
                }
            }
            catch (Exception)
            {}
        }

        #endregion

        /// <summary>
        /// Converts the value to the property's type after unwrapping Nullable. For bool, int,
        /// long, double and DateTime targets, null or empty input yields null. Any other type, such
        /// as string, receives the value unchanged. The Parse calls throw on malformed or
        /// out-of-range text; from ExecuteAction that exception is caught and the write is
        /// abandoned.
        /// </summary>
        internal static object GetParsedValue(PropertyInfo propertyInfo, object value)
        {
            var type = propertyInfo.PropertyType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                type = type.GetGenericArguments()[0];
            }

            // Null becomes the empty string, so it takes the null branch of whichever typed check
            // matches below.
            string valueAsString = value == null ? String.Empty : value.ToString();

            // type is already unwrapped, and a nullable type is assignable from its underlying
            // type, so both bool and bool? properties land here.
            if (typeof(bool?).IsAssignableFrom(type))
                return !String.IsNullOrEmpty(valueAsString)
                           ? (bool?) bool.Parse(valueAsString)
                           : null;
            // int.Parse turns "12" into 12, while "12.5" or a value above int.MaxValue throws.
            if (typeof(int?).IsAssignableFrom(type))
                return !String.IsNullOrEmpty(valueAsString)
                           ? (int?) int.Parse(valueAsString)
                           : null;
          
            if (typeof(long?).IsAssignableFrom(type))
                return !String.IsNullOrEmpty(valueAsString)
                           ? (long?)long.Parse(valueAsString)
                           : null;
            
            // Reached only from reflection-based writes, since GetAction never lists double entity
            // properties; parsing follows the current culture.
            if (typeof(double?).IsAssignableFrom(type))
                return !String.IsNullOrEmpty(valueAsString)
                           ? (double?) double.Parse(valueAsString)
                           : null;

            if (typeof(DateTime?).IsAssignableFrom(type))
            {
                return !String.IsNullOrEmpty(valueAsString)
                           ? GetParsedDateTimeValue(propertyInfo, value)
                           : null;
            }

            return value;
        }

        /// <summary>
        /// Applies the same two-step parsing and seconds truncation as ExecuteAction's datetime
        /// case. It returns null when the fallback parser succeeds without a value and throws for
        /// text neither parser accepts.
        /// </summary>
        private static DateTime? GetParsedDateTimeValue(PropertyInfo propertyInfo, object value)
        {
            // When called from GetParsedValue, value is already known to be non-empty, so this
            // guard only matters for other callers.
            if (value == null) return null;

            DateTime dateTimeValue;
            if (DateTime.TryParse(value.ToString(), out dateTimeValue))
            {
                dateTimeValue = dateTimeValue.AddSeconds(-dateTimeValue.Second);
                return dateTimeValue;
            }

            DateTime? date;
            if (DateTimeExtensions.TryGetDateTime(value.ToString(), false, out date))
            {
                // A successful parse that carries no date gives null, so the property is cleared
                // instead of being set.
                if (!date.HasValue) return null;

                date = date.Value.AddSeconds(-date.Value.Second);
                return date;
            }

            // Same message format as the stereotype path, naming the reflected property whose text
            // could not be read as a date and time.
            throw new Exception(
                String.Format("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{0}",
                              propertyInfo.Name));
        }
    }
}
