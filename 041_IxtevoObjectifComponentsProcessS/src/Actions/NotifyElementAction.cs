/*
 * Raises a configured event on elements reached from the context element through one or two
 * configured navigation properties. GetAction offers the event definitions of the state machine's
 * context entities as a parameter list, and several instances may be configured. ExecuteAction
 * reads the event name, the property names and the stereotypes through
 * StateMachineParameterDataHelper. It finds the first property by reflection on the context
 * object, then on its wrapped entity, and finally through an extension-method lookup. A single
 * target gets the event directly. Collections of IElement or IDomainEntityWrapper go through two
 * helpers that filter by stereotype and may follow the second property. CanChangeState is the
 * stereotype check that all of these paths share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    public class NotifyElementAction : BaseAction
    {
        public override string Name
        {
            get
            {
                return "NotifyElementAction";
            }
        }

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            return true;
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            ProcessConfigurationTypeData processData = new ProcessConfigurationTypeData()
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            // get all event definitions in the state machine context
            StaticParameterListData eventData = StateMachineParameterDataHelper.GetParameterListForContextEntites(session, stateMachine,
                StateMachineParameterDataHelper.ParameterType.Event);
            processData.StaticParameterList.Add(eventData);

            return processData;
        }

        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition,
            IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            object contextObject;
            string firstNavigationProperty;
            IStereoType firstNavigationStereoType;
            string secondNavigationProperty;
            IStereoType secondNavigationStereoType;
            string eventName;

            // When the configuration cannot be resolved, the action silently does nothing.
            if (!StateMachineParameterDataHelper.GetConfigurationParameter(session, actionConfiguration, contextElement,
                out contextObject, out firstNavigationProperty, out firstNavigationStereoType, out secondNavigationProperty, 
                out secondNavigationStereoType, out eventName, StateMachineParameterDataHelper.ParameterType.Event))
            {
                return;
            }

            // This is a reflection lookup by name on the runtime type, and it yields null when
            // there is no public property of that name.
            var firstNavigationProp = contextObject.GetType().GetProperty(firstNavigationProperty);
            // A wrapper may not expose the property that its inner entity has. In that case the
            // entity replaces contextObject, so the later GetValue reads from the entity.
            if (firstNavigationProp == null && contextObject is IDomainEntityWrapper)
            {
                var entity = (contextObject as IDomainEntityWrapper).GetInstance();
                var entityProperty = entity.GetType().GetProperty(firstNavigationProperty);
                if (entityProperty != null)
                {
                    contextObject = entity;
                    firstNavigationProp = entityProperty;
                }
            }

            // When neither the object nor its wrapped entity has the property, the value comes
            // from an extension-method lookup. It is then treated as a wrapper collection, which
            // throws unless it is an IEnumerable<IDomainEntityWrapper>.
            if (firstNavigationProp == null)
            {
                object value = EntityHelper.TryGetValueOnExtensionMethod(session, contextObject, firstNavigationProperty);
                InvokeStateChangeOnWrapperCollection(session, contextObject, value, firstNavigationProperty, firstNavigationStereoType,
                    secondNavigationProperty, secondNavigationStereoType, eventName);
                return;
            }

            // A non-generic property type is taken as a single reference, and a generic one as a
            // collection.
            if (!firstNavigationProp.PropertyType.IsGenericType)
            {
                // this is not a collection
                IElement firstNav = null;
                // The value is used as an IElement directly, or unwrapped from an
                // IDomainEntityWrapper. Anything else leaves firstNav null, and CanChangeState
                // then rejects it. In this branch the second navigation property is not followed,
                // so the event goes to the first target itself.
                var value = firstNavigationProp.GetValue(contextObject, null);
                if (value is IElement)
                {
                    firstNav = value as IElement;
                }
                else if (value is IDomainEntityWrapper)
                {
                    firstNav = (value as IDomainEntityWrapper).GetInstance() as IElement;
                }
                
                if (CanChangeState(firstNav, firstNavigationStereoType))
                {
                    StateHandler.ChangeState(session, firstNav, eventName);
                }
            }
            else
            {
                object valueAsObject = firstNavigationProp.GetValue(contextObject, null);
                // Through interface covariance, any enumerable whose elements are IElement
                // reference types matches here. Wrapper collections fall through to the wrapper
                // path.
                var valueAsIElementCollection = valueAsObject as IEnumerable<IElement>;
                if (valueAsIElementCollection != null)
                {
                    InvokeStateChangeOnElementCollection(session, valueAsIElementCollection, firstNavigationStereoType,
                        secondNavigationProperty, secondNavigationStereoType, eventName);
                    return;
                }

                InvokeStateChangeOnWrapperCollection(session, contextObject, valueAsObject, firstNavigationProperty,
                    firstNavigationStereoType, secondNavigationProperty, secondNavigationStereoType, eventName);
            }
        }

        private static void InvokeStateChangeOnElementCollection(RiaSession session, IEnumerable<IElement> valueAsIElementCollection,
            IStereoType firstNavigationStereoType, string secondNavigationProperty, IStereoType secondNavigationStereoType, string eventName)
        {
            // The stereotype filter is lazy, so IsValidInContext runs for each element as the
            // loops below enumerate it.
            var firstNavElements = valueAsIElementCollection.Where(e => StateGuardHelper.IsValidInContext(e, firstNavigationStereoType));
            if (string.IsNullOrEmpty(secondNavigationProperty))
            {
                // there is no second navigation property, so change state of the first navigation elements to the event name
                foreach (IElement firstNav in firstNavElements)
                {
                    StateHandler.ChangeState(session, firstNav, eventName);
                }
                return;
            }

            // there is a second navigation, so change state of that instead
            foreach (var firstNavObject in firstNavElements)
            {
                // The second property must exist on every filtered element's runtime type. A value
                // that is not an IElement becomes null and is skipped by CanChangeState.
                var secondNav = firstNavObject.GetType().GetProperty(secondNavigationProperty).GetValue(firstNavObject, null) as IElement;
                if (CanChangeState(secondNav, secondNavigationStereoType))
                {
                    StateHandler.ChangeState(session, secondNav, eventName);
                }
            }
        }

        private static void InvokeStateChangeOnWrapperCollection(RiaSession session, object contextObject, object valueAsObject,
            string firstNavigationProperty, IStereoType firstNavigationStereoType, string secondNavigationProperty, IStereoType secondNavigationStereoType, string eventName)
        {


            // A value that is neither an element collection nor a wrapper collection cannot be
            // navigated, so this throws with the type and property names.
            var valueAsIDomainEntityWrapperCollection = valueAsObject as IEnumerable<IDomainEntityWrapper>;
            if (valueAsIDomainEntityWrapperCollection == null)
            {
                throw new Exception(string.Format("Unable to navigate from {0}.{1}", contextObject.GetType().FullName, firstNavigationProperty));
            }

            // iterate the rolestates(wrappers)
            var firstNavigations = valueAsIDomainEntityWrapperCollection
                .Where(wr => StateGuardHelper.IsValidInContext(wr.GetInstance() as IElement, firstNavigationStereoType));

            // Each wrapper has already passed the stereotype filter on its inner instance.
            foreach (IDomainEntityWrapper firstNavigation in firstNavigations)
            {
                if (!string.IsNullOrEmpty(secondNavigationProperty))
                {
                    // The second property is looked up on the wrapper type, not on its inner
                    // instance. A wrapper without it is skipped silently.
                    var secondNavigationPropertyInfo = firstNavigation.GetType().GetProperty(secondNavigationProperty);
                    if (secondNavigationPropertyInfo != null)
                    {
                        var secondNav = secondNavigationPropertyInfo.GetValue(firstNavigation, null);
                        IElement secondNavigation = null;
                        // The second target may be a wrapper, which is unwrapped, or an element. A
                        // value of any other kind, including null, throws below.
                        if (secondNav is IDomainEntityWrapper)
                        {
                            secondNavigation = (secondNav as IDomainEntityWrapper).GetInstance() as IElement;
                        }
                        else if (secondNav is IElement)
                        {
                            secondNavigation = secondNav as IElement;
                        }

                        if (secondNavigation == null)
                        {
                            throw new Exception(string.Format("Unable to navigate from {0} to {1}", firstNavigation.GetType().FullName, secondNavigationProperty));
                        }
                        if (CanChangeState(secondNavigation, secondNavigationStereoType))
                        {
                            StateHandler.ChangeState(session, secondNavigation, eventName);
                        }
                    }
                }
                else
                {
                    // With no second property, the event goes to the wrapped instance itself,
                    // provided it is an IElement.
                    var firstElement = firstNavigation.GetInstance() as IElement;
                    if (firstElement != null)
                    {
                        StateHandler.ChangeState(session, firstElement, eventName);
                    }
                }
            }
        }

        /// <summary>
        /// A null element can never change state.
        /// </summary>
        private static bool CanChangeState(IElement contextElement, IStereoType contextStereoType)
        {
            if (contextElement == null)
                return false;

            // A null stereotype means no restriction. Otherwise the element's hierarchical id must
            // begin with the configured one: for a configured "10/20", an element with "10/20/30"
            // passes and one with "10/40" does not.
            return contextStereoType == null
                || contextElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(contextStereoType.HierarchicalSuperStereotypeId);
        }
    }
}
