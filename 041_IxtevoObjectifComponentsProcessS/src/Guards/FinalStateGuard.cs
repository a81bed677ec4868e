/*
 * Decides whether elements reached from a process element through one or two configured navigation
 * steps are in a final state. Here an element is final when its current state has a transition
 * into a pseudo state. GetGuard publishes the configurable parameters: the navigable context
 * entities and an ElementCount choice between all and not-all. Evaluate resolves the configured
 * navigation through StateMachineParameterDataHelper and follows the first step by reflection or
 * an extension method. It hands single values to CheckState and collections to the two collection
 * checkers, which apply the optional second step. ErrorMessage returns the localization message
 * Evaluate last stored, so read it after an Evaluate call on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
    /// <summary>
    /// Guard that checks if the specified elements are in a final state.
    /// </summary>
    public class FinalStateGuard : IGuard
    {
        /// <summary>
        /// Written by Evaluate and read back through ErrorMessage. The early return when the
        /// configuration does not match the element leaves this field unchanged, so it keeps the
        /// previous call's message.
        /// </summary>
        private string _errorMessage;

        public string Name
        {
            get { return "FinalStateGuard"; }
        }

        /// <summary>
        /// Offered for any state machine and stereotype set; no context check is made.
        /// </summary>
        public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            return true;
        }

        /// <summary>
        /// Describes the configuration form. The first parameter list comes from the state
        /// machine's context entities. The second is ElementCount, whose All and Not-All keys serve
        /// as both display text and stored value. Evaluate later compares the stored value with the
        /// All key.
        /// </summary>
        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            var guard = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            var parametersElements = StateMachineParameterDataHelper.GetParameterListForContextEntites(session, stateMachine, StateMachineParameterDataHelper.ParameterType.None);

            var parameterElementCount = new StaticParameterListData
            {
                Id = PARAMETER_ELEMENTCOUNT,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            parameterElementCount.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_ELEMENTCOUNT_ALL, Value = PARAMETERVALUE_ELEMENTCOUNT_ALL });
            parameterElementCount.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_ELEMENTCOUNT_NOTALL, Value = PARAMETERVALUE_ELEMENTCOUNT_NOTALL });

            guard.StaticParameterList.Add(parametersElements);
            guard.StaticParameterList.Add(parameterElementCount);

            return guard;
        }

        /// <summary>
        /// Any stored ElementCount value other than the All key, the Not-All key included, makes
        /// Evaluate use at-least-one semantics.
        /// </summary>
        private const string PARAMETER_ELEMENTCOUNT = "ElementCount";
        private const string PARAMETERVALUE_ELEMENTCOUNT_ALL = "StateGuard_ElementCount_All";
        private const string PARAMETERVALUE_ELEMENTCOUNT_NOTALL = "StateGuard_ElementCount_Not_All";

        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            object valueAsObject = null;
            // When the configured context is not this element, the guard does not apply and
            // passes. valueAsObject is overwritten by the next helper call.
            if (!StateMachineParameterDataHelper.ConfigurationContextCorrespondsToCurrentElement(session, guardConfiguration, contextElement, ref valueAsObject))
            {
                return true;
            }

            //If a (value) decides to give us a navigation property like: "Documents>Element>StateMachine" the current value would be: "Documents>Element"
            var firstNavigationProperty = string.Empty;

            //If a (value) decides to give us a navigation property like: "Documents>Element>StateMachine" the current value would be: "StateMachine"
            var secondNavigationProperty = string.Empty;
            IStereoType firstNavigationStereoType;
            IStereoType secondNavigationStereoType;
            string parameterViewDataKey;
            // Resolves the configured parameter into a start object and up to two navigation
            // steps, each with a stereotype filter. If that fails, the else branch records an
            // invalid-configuration message and the guard fails.
            if (StateMachineParameterDataHelper.GetConfigurationParameter(session, guardConfiguration, contextElement, out valueAsObject, out firstNavigationProperty, out firstNavigationStereoType, out secondNavigationProperty, out secondNavigationStereoType, out parameterViewDataKey, StateMachineParameterDataHelper.ParameterType.None))
            {
                //Get the right value of the Parameter
                var parameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_ELEMENTCOUNT);
                // Without an ElementCount parameter the guard fails with a message naming the
                // context state machine.
                if (parameter == null)
                {
                    _errorMessage = string.Format("_MESSAGE_|FinalStateGuard_Validation_InvalidConfiguration_ElementCount|{0}", contextElement.GetContextStateMachine(session, contextElement.GetElementContext(session)).Name);
                    return false;
                }

                var all = (string)parameter.Value == PARAMETERVALUE_ELEMENTCOUNT_ALL;

                // The message is built before the check and kept even when the guard passes, so it
                // states the requirement rather than the outcome.
                _errorMessage = GetErrorMessageOnEvaluate(all, valueAsObject, firstNavigationProperty, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, "final");

                // The first step is looked up as a public property on the resolved object, then on
                // the context element (which becomes the source), and last as an extension method.
                // The extension-method result goes straight to the wrapper check, which throws if
                // it is not a wrapper sequence.
                System.Reflection.PropertyInfo firstNavigationPropertyInfo = valueAsObject.GetType().GetProperty(firstNavigationProperty);
                if (firstNavigationPropertyInfo == null)
                {
                    firstNavigationPropertyInfo = contextElement.GetType().GetProperty(firstNavigationProperty);
                    if (firstNavigationPropertyInfo != null)
                    {
                        valueAsObject = contextElement;
                    }
                    else
                    {
                        // It's not a real Property -> it can be the "stereotype" extension method on the context element      
                        object valueAsExtensionMethod = EntityHelper.TryGetValueOnExtensionMethod(session, valueAsObject, firstNavigationProperty);
                        return CheckStateOnWrapperCollection(valueAsObject, valueAsExtensionMethod, firstNavigationProperty, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, all);
                    }
                }

                // A non-generic property is treated as a single reference checked against the
                // first stereotype. A null value or any other type falls through to the final
                // return false.
                if (!firstNavigationPropertyInfo.PropertyType.IsGenericType)
                {
                    var valueAsIElement = firstNavigationPropertyInfo.GetValue(valueAsObject, null);
                    if (valueAsIElement is IElement)
                    {
                        return CheckState(valueAsIElement as IElement, firstNavigationStereoType);
                    }
                    if (valueAsIElement is IDomainEntityWrapper)
                    {
                        return CheckState((valueAsIElement as IDomainEntityWrapper).GetInstance() as IElement, firstNavigationStereoType);
                    }
                }
                else
                {
                    // Generic property types are treated as collections. Element sequences go to
                    // the element checker; anything else must be a wrapper sequence or the wrapper
                    // checker throws.
                    var valueAsObjectIenumerable = firstNavigationPropertyInfo.GetValue(valueAsObject, null);

                    var valueAsIElementCollection = valueAsObjectIenumerable as IEnumerable<IElement>;
                    if (valueAsIElementCollection != null)
                    {
                        return CheckStateOnElementCollection(valueAsIElementCollection, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, all);
                    }
                    return CheckStateOnWrapperCollection(valueAsObject, valueAsObjectIenumerable, firstNavigationProperty, firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, all);
                }
            }
            else
            {
                _errorMessage = string.Format("_MESSAGE_|FinalStateGuard_Validation_InvalidConfiguration|{0}", contextElement.GetContextStateMachine(session, contextElement.GetElementContext(session)).Name);
            }

            return false;
        }

        /// <summary>
        /// Without a second step, each filtered element must itself be final, with no stereotype
        /// filter. With a second step, that property is read from each element and values that are
        /// not elements are skipped. The loop stops at the first failure in all mode or the first
        /// success otherwise. Example: all=false with targets non-final, final, non-final returns
        /// true at the second element.
        /// </summary>
        private static bool CheckStateOnElementCollection(IEnumerable<IElement> valueAsIElementCollection, IStereoType firstNavigationStereoType, string secondNavigationProperty, IStereoType secondNavigationStereoType, bool all)
        {
            // Items that are not valid for the first stereotype are dropped before counting, so an
            // empty filtered set passes only in "all" mode.
            var elements = valueAsIElementCollection.Where(e => StateGuardHelper.IsValidInContext(e, firstNavigationStereoType));
            if (string.IsNullOrEmpty(secondNavigationProperty))
            {
                return all ? elements.All(i => CheckState(i, null)) : elements.Any(i => CheckState(i, null));
            }

            foreach (var element in elements)
            {
                // The second property is looked up on each element's runtime type.
                var currentValueAsObject = element.GetType().GetProperty(secondNavigationProperty).GetValue(element, null);
                if (currentValueAsObject is IElement)
                {
                    var isInState = CheckState(currentValueAsObject as IElement, secondNavigationStereoType);
                    if (all && !isInState)
                    {
                        return false;
                    }
                    else if (!all && isInState)
                    {
                        return true;
                    }
                }
            }
            // With a second hop, reaching the end means "all" passes and "at least one" fails,
            // including when no element matched or the set was empty.
            return all;
        }

        /// <summary>
        /// Follows the same all/at-least-one logic as the element version, but over wrappers. A
        /// wrapper is kept only if its unwrapped instance is valid for the first stereotype. The
        /// second step is read from the wrapper object itself, not from the wrapped instance.
        /// </summary>
        private static bool CheckStateOnWrapperCollection(object contextObject, object valueAsObject, string firstNavigationProperty, IStereoType firstNavigationStereoType, string secondNavigationProperty, IStereoType secondNavigationStereoType, bool all)
        {
            var firstNavigationEnumerable = valueAsObject as IEnumerable<IDomainEntityWrapper>;
            // Anything other than a wrapper sequence stops evaluation with an exception naming the
            // source type and the property.
            if (!(valueAsObject is IEnumerable<IDomainEntityWrapper>))
            {
                throw new Exception(string.Format("Unable to navigate from {0}.{1}", contextObject.GetType().FullName, firstNavigationProperty));
            }
            foreach (var value in firstNavigationEnumerable.Where(wr => StateGuardHelper.IsValidInContext(wr.GetInstance() as IElement, firstNavigationStereoType)))
            {
                if (!string.IsNullOrEmpty(secondNavigationProperty))
                {
                    var secondProperty = value.GetType().GetProperty(secondNavigationProperty);
                    // A wrapper type without the second property is skipped rather than failing.
                    if (secondProperty != null)
                    {
                        var valueAsObject2 = secondProperty.GetValue(value, null);
                        // A null target is skipped like on the element-collection path.
                        if (valueAsObject2 == null)
                        {
                            continue;
                        }

                        IElement elementToInspect = null;
                        // The target may be a wrapper, which is unwrapped, or a plain element. Any
                        // other non-null value throws.
                        if (valueAsObject2 is IDomainEntityWrapper)
                        {
                            elementToInspect = (valueAsObject2 as IDomainEntityWrapper).GetInstance() as IElement;
                        }
                        else if (valueAsObject2 is IElement)
                        {
                            elementToInspect = valueAsObject2 as IElement;
                        }

                        if (elementToInspect == null)
                        {
                            throw new Exception(string.Format("Unable to navigate from {0} to {1}", value.GetType().FullName, secondNavigationProperty));
                        }
                        var isInState = CheckState(elementToInspect, secondNavigationStereoType);
                        if (all && !isInState)
                        {
                            return false;
                        }
                        else if (!all && isInState)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    var valueAsIElement = value.GetInstance() as IElement;
                    // Wrapped instances that are not elements are skipped and do not count either
                    // way.
                    if (valueAsIElement != null)
                    {
                        var isInState = CheckState(valueAsIElement, null);
                        if (all && !isInState)
                        {
                            return false;
                        }
                        else if (!all && isInState)
                        {
                            return true;
                        }
                    }
                }
            }

            // Like the element-collection case, falling through returns true only in "all"
            // mode.
            return all;
        }

        /// <summary>
        /// No current state means not final. With a filter, the element's hierarchical stereotype
        /// id must begin with the filter's id. The filter's own stereotype passes, and so does any
        /// id that extends it.
        /// </summary>
        private static bool CheckState(IElement element, IStereoType filterStereoType)
        {
            if (element.CurrentState == null)
                return false;

            if (filterStereoType != null && !element.StereoType.HierarchicalSuperStereotypeId.StartsWith(filterStereoType.HierarchicalSuperStereotypeId))
                return false;

            // Final is detected by a transition out of the current state into a PseudoState.
            return element.CurrentState.OutgoingTransitions.Any(t => t.TargetState is PseudoState);
        }

        /// <summary>
        /// Builds "_MESSAGE_|key|first|second|state". For example, all=true and stateName "final"
        /// give
        /// "_MESSAGE_|StateGuard_Validation_AllElementsMustBeInState|&lt;first&gt;|&lt;second&gt;|final".
        /// Each display name is derived from the resolved property or method and its stereotype.
        /// </summary>
        private static string GetErrorMessageOnEvaluate(bool allElements, object contextObject, string firstNavigationProperty, IStereoType firstNavigationStereoType, string secondNavigationProperty, IStereoType secondNavigationStereoType, string stateName)
        {
            var message = "_MESSAGE_|";

            var firstNavProperty = StateGuardHelper.GetNavigationPropertyOrMethod(contextObject.GetType(), firstNavigationProperty);
            var firstNavigationPropertyDisplayName = StateGuardHelper.ToLocalizationKey(firstNavProperty, firstNavigationProperty, firstNavigationStereoType);

            // The second step is resolved on the type the first step leads to, not on the context
            // object.
            var secondNavProperty = StateGuardHelper.GetNavigationPropertyOrMethod(StateGuardHelper.GetNavigationPropertyOrMethodContextType(firstNavProperty), secondNavigationProperty);
            var secondNavigationPropertyDisplayName = StateGuardHelper.ToLocalizationKey(secondNavProperty, secondNavigationProperty, secondNavigationStereoType);

            if (allElements)
            {
                message += string.Format("StateGuard_Validation_AllElementsMustBeInState|{0}|{1}|{2}", firstNavigationPropertyDisplayName, secondNavigationPropertyDisplayName, stateName);
            }
            else
            {
                message += string.Format("StateGuard_Validation_AtLeastOneElementMustNotBeInState|{0}|{1}|{2}", firstNavigationPropertyDisplayName, secondNavigationPropertyDisplayName, stateName);
            }

            return message;
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }
    }
}
