/*
 * Implements a state-machine guard that passes or fails by comparing one configured property of
 * the context element with an expected value. GetGuard describes the configuration form: a list of
 * operators, each tagged with the value kinds it fits, a list of context entities with their
 * properties, and a free Value input. At run time the public Evaluate queries the entity again,
 * reads the guard settings into an EvaluationInfo, and reads the property through PropertyReader.
 * It then hands the property metadata and value to the static Evaluate, which picks a
 * PropertyHelper comparison by value kind. A failed check stores a pipe-delimited localization
 * message in _errorMessage, which ErrorMessage exposes; later passing evaluations do not clear it.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards;

using CoreComponent.CoreServices;
using CoreComponent.CoreServices.CalculatedProperties;
using EntityComponent.Entities;
using EntityComponent.EntityEnums;
using ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using RiaFramework.RiaEntityAttributes;
using RiaFramework.RiaServices;
using RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class PropertyGuard : IGuard
{
    /// <summary>
    /// Also serves as the Id of the configuration type built in GetGuard.
    /// </summary>
    public string Name => "PropertyGuard";

    /// <summary>
    /// Holds text only after Evaluate has returned false on this instance.
    /// </summary>
    public string ErrorMessage => this._errorMessage;

    /// <summary>
    /// Prefix for a metadata localization key whose remainder is the type's full name and the
    /// property name, joined by '%'.
    /// </summary>
    private const string MetaResourceKey = "_METALOCALIZATIONKEY_";

    private const string ErrorNavigationLocalizationString = "ProcessStateMachine_Exception_PropertyGuard_NavigationPropertyConstraintNotFulfilled";

    private const string ErrorNavigationLocalizationStringWithoutName = "ProcessStateMachine_Exception_PropertyGuard_NavigationPropertyConstraintNotFulfilledWithoutName";

    /// <summary>
    /// The plain key is used when the context element has a name; the WithoutName variant is used
    /// when it has none, and then the stereotype name is passed instead.
    /// </summary>
    private const string ErrorSingleLocalizationString = "ProcessStateMachine_Exception_PropertyGuard_SinglePropertyConstraintNotFulfilled";

    private const string ErrorSingleLocalizationStringWithoutName = "ProcessStateMachine_Exception_PropertyGuard_SinglePropertyConstraintNotFulfilledWithoutName";

    /// <summary>
    /// Fallback keys carry no property text and are used only when the property localization
    /// throws.
    /// </summary>
    private const string ErrorFallbackLocalizationString = "ProcessStateMachine_Exception_PropertyGuard_FallbackPropertyConstraintNotFulfilled";

    private const string ErrorFallbackLocalizationStringWithoutName = "ProcessStateMachine_Exception_PropertyGuard_FallbackPropertyConstraintNotFulfilledWithoutName";

    /// <summary>
    /// Equality also covers Boolean, unlike the not-equal and ordering sets, so a Boolean property
    /// is offered only "=".
    /// </summary>
    private const ConfigurationParameterValueKind EqualOperatorContext = ConfigurationParameterValueKind.Number | ConfigurationParameterValueKind.Double | ConfigurationParameterValueKind.Boolean | ConfigurationParameterValueKind.DateTime | ConfigurationParameterValueKind.Date;

    private const ConfigurationParameterValueKind NotEqualOperatorContext = ConfigurationParameterValueKind.Number | ConfigurationParameterValueKind.Double | ConfigurationParameterValueKind.DateTime | ConfigurationParameterValueKind.Date;

    private const ConfigurationParameterValueKind LessGreaterOperatorContext = ConfigurationParameterValueKind.Number | ConfigurationParameterValueKind.Double | ConfigurationParameterValueKind.DateTime | ConfigurationParameterValueKind.Date;

    /// <summary>
    /// Membership tests are offered only for enum kinds, both raw CLR enums and user-defined enum
    /// property types.
    /// </summary>
    private const ConfigurationParameterValueKind InNotInOperatorContext = ConfigurationParameterValueKind.RawEnum | ConfigurationParameterValueKind.Enum;

    /// <summary>
    /// Written by Evaluate on failure and never reset.
    /// </summary>
    private string _errorMessage;

    /// <summary>
    /// Always returns true, so this guard is offered for every state machine and stereotype set.
    /// </summary>
    public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
    {
        return true;
    }

    public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
    {
        // AllowMultiple lets several property guards be attached together, each with its own
        // property and operator.
        ProcessConfigurationTypeData instance = new()
        {
            Id = Name,
            FullTypeName = GetType().FullName,
            AllowMultiple = true,
            StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
            InputParameter = new ViewDataCollection<InputParameterData>()
        };

        // The entity and property lists are built for ConfigurationParameterValueKind.All.
        // Matching an operator to a property is left to the ValueKind filter on each operator
        // entry.
        StaticParameterListData contextEntries = PropertyHelper.GetContextEntitiesWithProperties(session, stateMachine, ConfigurationParameterValueKind.All, false, null, "ContextEntity", "Property");

        // Each entry pairs a localization key as DisplayName with an operator token as Value;
        // ValueKind holds the flags of the property kinds the entry applies to.
        StaticParameterListData operators = new()
        {
            Id = "Operation",
            StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
        };

        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_Equals",
            Value = "=",
            ValueKind = EqualOperatorContext
        });

        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_NotEquals",
            Value = "!=",
            ValueKind = NotEqualOperatorContext
        });

        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_GreaterThan",
            Value = ">",
            ValueKind = LessGreaterOperatorContext
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_GreaterOrEqualThan",
            Value = ">=",
            ValueKind = LessGreaterOperatorContext
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_LessThan",
            Value = "<",
            ValueKind = LessGreaterOperatorContext
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_LessOrEqualThan",
            Value = "<=",
            ValueKind = LessGreaterOperatorContext
        });

        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_In",
            Value = "in",
            ValueKind = InNotInOperatorContext
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_NotIn",
            Value = "not in",
            ValueKind = InNotInOperatorContext
        });

        // The text operators write their negated forms with a leading "!", for example "contains"
        // and "!contains".
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringEquals",
            Value = "equals",
            ValueKind = ConfigurationParameterValueKind.Text
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringNotEquals",
            Value = "!equals",
            ValueKind = ConfigurationParameterValueKind.Text
        });

        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringContains",
            Value = "contains",
            ValueKind = ConfigurationParameterValueKind.Text
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringContainsNot",
            Value = "!contains",
            ValueKind = ConfigurationParameterValueKind.Text
        });

        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringStartsWith",
            Value = "starts",
            ValueKind = ConfigurationParameterValueKind.Text
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringNotStartedWith",
            Value = "!starts",
            ValueKind = ConfigurationParameterValueKind.Text
        });

        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringEndsWith",
            Value = "ends",
            ValueKind = ConfigurationParameterValueKind.Text
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_StringNotEndsWith",
            Value = "!ends",
            ValueKind = ConfigurationParameterValueKind.Text
        });

        // UserDefinedReference is the kind that the static Evaluate assigns to element-reference
        // properties, so "is" and "is not" are offered only for those.
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_ReferenceIs",
            Value = "is",
            ValueKind = ConfigurationParameterValueKind.UserDefinedReference
        });
        operators.StaticParameterListValues.Add(new ParameterListValueData()
        {
            DisplayName = "PropertyGuard_Operation_ReferenceIsNot",
            Value = "is not",
            ValueKind = ConfigurationParameterValueKind.UserDefinedReference
        });

        // The operator list is added first and the context entity and property list second.
        instance.StaticParameterList.Add(operators);
        instance.StaticParameterList.Add(contextEntries);

        // Value starts empty and is declared as a StaticList input.
        InputParameterData parameter = new()
        {
            Type = InputParameterType.StaticList,
            Id = "Value",
            Value = string.Empty
        };

        instance.InputParameter.Add(parameter);

        return instance;
    }

    /// <summary>
    /// Passes when there is no context element or no usable configuration. It fails only when the
    /// comparison returns false, and in that case it also records the error message.
    /// </summary>
    public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
    {
        if (contextElement == null)
        {
            return true;
        }

        // requery the context element because maybe context was a StateMachine or some derived class.
        // we need the specialized class for our query
        object queriedInstance = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement));

        EvaluationInfo info;

        // A configuration that cannot be read into an EvaluationInfo lets the guard pass rather
        // than block the transition.
        if (!EvaluationInfo.TryGetEvaluationInfo(session, contextElement, guardConfiguration, out info))
        {
            return true;
        }

        // A failed read still goes on to the comparison with a null value. If the read also leaves
        // propertyInfo null, the static Evaluate returns false, and the message then carries an
        // empty property text.
        if (!PropertyReader.TryGetPropertyValue(session, queriedInstance, info.PropertyPath, out object propertyInfo, out object propertyValue))
        {
            propertyValue = null;
        }

        if (!Evaluate(propertyInfo, propertyValue, info.Value, info))
        {
            // The message is built from the original contextElement, not from the queried
            // instance.
            this._errorMessage = GetErrorLocalization(contextElement, info, propertyInfo);

            return false;
        }

        return true;
    }

    /// <summary>
    /// Works out the property's value kind from one of three metadata shapes: a reflected
    /// PropertyInfo, a user-defined IPropertyType, or a calculated query property. Any other shape,
    /// or a type that is not simple, returns false before any comparison.
    /// </summary>
    internal static bool Evaluate(object propertyInfo, object value, object expectedValue, EvaluationInfo evaluationInfo)
    {
        if (propertyInfo == null)
        {
            return false;
        }

        ConfigurationParameterValueKind propertyContext;

        if (propertyInfo is PropertyInfo pt)
        {
            if (!PropertyHelper.IsSimplePropertyType(pt, out propertyContext))
            {
                return false;
            }
        }
        else if (propertyInfo is IPropertyType pType)
        {
            // Element references are handled before the simple-type check and are given the
            // reference kind directly.
            if (pType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                propertyContext = ConfigurationParameterValueKind.UserDefinedReference;
            }
            else if (!PropertyHelper.IsSimplePropertyType(pType.Type, out propertyContext))
            {
                return false;
            }
        }
        else if (propertyInfo is ICalculatedQueryProperty calcProp)
        {
            if (!PropertyHelper.IsSimplePropertyType(calcProp.PropertyType, out propertyContext))
            {
                return false;
            }
        }
        else
        {
            return false;
        }

        // Casts such as (double?)value require the boxed value to be exactly that type; another
        // type throws InvalidCastException, which lands in the catch below and makes the guard
        // fail. Numbers are converted to long, so int properties compare like long ones.
        try
        {
            // Each case hands the operator token to the PropertyHelper comparison for that kind.
            // Kinds without a case fall out through default and reach the final return false.
            switch (propertyContext)
            {
                case ConfigurationParameterValueKind.Text:
                    {
                        // Only RTF large text counts as a big string, and the flag is
                        // handed to the string comparison. Calculated properties never set it.
                        var isBigString = false;

                        if (propertyInfo is PropertyInfo p)
                        {
                            LargeTextFormatAttribute attribute = LargeTextFormatAttribute.GetFromType(p);

                            isBigString = attribute != null && attribute.Format == nameof(LargeTextFormat.RTF);
                        }
                        else if (propertyInfo is IPropertyType pType)
                        {
                            isBigString = pType.LargeTextFormat == LargeTextFormat.RTF;
                        }

                        // A null value passes through the string cast as a null string, so the
                        // helper decides how null text compares.
                        return PropertyHelper.EvaluateStringValue((string)value, expectedValue, evaluationInfo.Operator, isBigString);
                    }
                case ConfigurationParameterValueKind.Number:
                    // Null stays null, and other values go through Convert.ToInt64. For example, a
                    // boxed int 5 becomes 5L and the string "12" becomes 12L, while a value that
                    // cannot be converted throws and the guard fails.
                    return PropertyHelper.EvaluateLongValue(value == null ? null : Convert.ToInt64(value), expectedValue, evaluationInfo.Operator);
                case ConfigurationParameterValueKind.Double:
                    return PropertyHelper.EvaluateDoubleValue((double?)value, expectedValue, evaluationInfo.Operator);
                case ConfigurationParameterValueKind.DateTime:
                    // DateTime and Date share one helper and differ only in the final flag, which
                    // is true for Date.
                    return PropertyHelper.EvaluateDateTimeValue((DateTime?)value, expectedValue, evaluationInfo.Operator, false);
                case ConfigurationParameterValueKind.Date:
                    return PropertyHelper.EvaluateDateTimeValue((DateTime?)value, expectedValue, evaluationInfo.Operator, true);
                case ConfigurationParameterValueKind.Boolean:
                    return PropertyHelper.EvaluateBoolValue((bool?)value, expectedValue, evaluationInfo.Operator);
                case ConfigurationParameterValueKind.RawEnum:
                    // ToString on a null value throws NullReferenceException, which the catch
                    // absorbs. A null raw enum therefore fails with every operator, "not in"
                    // included.
                    return PropertyHelper.EvaluateEnumValue(value.ToString(), expectedValue, evaluationInfo.Operator);
                case ConfigurationParameterValueKind.Enum:
                    {
                        // A user-defined enum value is compared by its Name, and a plain string is
                        // compared as given. Any other value, null included, fails.
                        if (value is IEnumPropertyTypeValue ept)
                        {
                            return PropertyHelper.EvaluateEnumValue(ept?.Name, expectedValue, evaluationInfo.Operator);
                        }
                        else if (value is string eptString)
                        {
                            return PropertyHelper.EvaluateEnumValue(eptString, expectedValue, evaluationInfo.Operator);
                        }

                        return false;
                    }

                case ConfigurationParameterValueKind.UserDefinedReference:
                    return PropertyHelper.EvaluateUserDefinedReferenceValue(value, expectedValue, evaluationInfo.Operator);
                default:
                    break;
            }
        }
        catch { }

        return false;
    }

    /// <summary>
    /// Builds a message of the form "_MESSAGE_|key|args". For example, a failed guard on an element
    /// named "Approval" gives
    /// "_MESSAGE_|ProcessStateMachine_Exception_PropertyGuard_SinglePropertyConstraintNotFulfilled|&lt;property
    /// text&gt;|Approval".
    /// </summary>
    private string GetErrorLocalization(IElement contextElement, EvaluationInfo evaluationInfo, object propertyInfo)
    {
        // Both names are read before the try block, so only failures in GetPropertyLocalization
        // lead to the fallback messages.
        string stateMachineName = contextElement.Name;
        string elementName = contextElement.StereoType.Name;

        try
        {
            string localization = GetPropertyLocalization(propertyInfo);

            // An element name that is empty or only whitespace counts as no name, and the
            // stereotype name identifies the element instead.
            if (string.IsNullOrWhiteSpace(stateMachineName))
            {
                return $"_MESSAGE_|{ErrorSingleLocalizationStringWithoutName}|{localization}|{elementName}";
            }
            else
            {
                return $"_MESSAGE_|{ErrorSingleLocalizationString}|{localization}|{stateMachineName}";
            }
        }
        catch
        {
        }

        // Reached only when building the property text threw. This message leaves the property
        // text out entirely.
        if (string.IsNullOrWhiteSpace(stateMachineName))
        {
            return $"_MESSAGE_|{ErrorFallbackLocalizationStringWithoutName}|{elementName}";
        }
        else
        {
            return $"_MESSAGE_|{ErrorFallbackLocalizationString}|{stateMachineName}";
        }
    }

    /// <summary>
    /// Returns the text that names the property in the error message. For a reflected property
    /// Amount on a type A.Order, the result is "_METALOCALIZATIONKEY_A.Order%Amount". A
    /// user-defined property type gives its plain Name. A calculated property uses the runtime type
    /// of the calculated property object, not the entity type.
    /// </summary>
    private string GetPropertyLocalization(object propertyInfo)
    {
        if (propertyInfo is PropertyInfo pt)
        {
            return $"{MetaResourceKey}{pt.DeclaringType.FullName}%{pt.Name}";
        }
        else if (propertyInfo is IPropertyType pType)
        {
            return pType.Name;
        }
        else if (propertyInfo is ICalculatedQueryProperty calcProp)
        {
            return $"{MetaResourceKey}{calcProp.GetType().FullName}%{calcProp.PropertyName}";
        }

        // Unknown or null metadata yields an empty string, so the message still has its property
        // slot.
        return string.Empty;
    }
}
