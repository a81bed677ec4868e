/*
 * Two state machine actions copy one property value between an entity chosen in the action
 * configuration and the Project that is the element context, one action for each direction. Both
 * are offered only when the element context is a Project. GetAction builds the configuration
 * choices: a list of Project properties and a list of context entities with their properties, each
 * filtered by CopyPropertyAction.CanRead or CanWrite for the side it serves. ExecuteAction finds
 * those choices again by the same parameter ids, loads the entity for the current element, reads
 * the source property and writes the value to the target, logging any exception instead of
 * rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
    /// <summary>
    /// Copy property value from process data to project
    /// </summary>
    public class CopyPropertyToProjectAction : BaseAction
    {
        #region private fields

        /// <summary>
        /// The logger is named after the declaring class, which is found by reflection inside the
        /// static initializer, so each of the two classes logs under its own type.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(
            MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// These ids join GetAction to ExecuteAction: the lists built under these ids are the
        /// parameters looked up at execution, so renaming one side alone makes the action do
        /// nothing. In this class SourceProperty is nested under ContextEntity, while
        /// TargetProperty is a top-level parameter.
        /// </summary>
        private const string PARAMETER_CONTEXT_ENTITY = "ContextEntity";
        private const string PARAMETER_SOURCE_PROPERTY = "SourceProperty";
        private const string PARAMETER_TARGET_PROPERTY = "TargetProperty";

        #endregion

        /// <summary>
        /// Name of this action
        /// </summary>
        public override string Name
        {
            // This is also the Id of the configuration type data built in GetAction.
            get { return "CopyPropertyToProjectAction"; }
        }

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // The copy target is the Project, so the action is only offered for state machines
            // whose element context is a Project; the stereotypes passed in are not consulted.
            return stateMachine.GetElementContext() is Project;
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            // The parameter lists start empty and are filled inside the try block below.
            var processConfigurationTypeData = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = this.GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                InputParameter = new ViewDataCollection<InputParameterData>(),
                SupportedInvokeTypes = SupportedInvokeTypes.ToList()
            };

            // If filling a list throws, the data built so far is returned as is, so the target
            // list can be present without the source list.
            try
            {
                var element = stateMachine.GetElementContext();

                var dataTarget = new StaticParameterListData
                {
                    Id = PARAMETER_TARGET_PROPERTY,
                    StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
                };

                // Fills dataTarget with Project properties, including those of the global Project
                // stereotype, that pass CanWrite, so only writable properties can be chosen as the
                // copy target.
                PropertyHelper.GetProperties(
                    session, 
                    element, 
                    typeof(Project), 
                    dataTarget, 
                    session.GetGlobalStereoTypeByType(typeof(Project)),
                     null, ConfigurationParameterValueKind.All, false, true, CopyPropertyAction.CanWrite);

                processConfigurationTypeData.StaticParameterList.Add(dataTarget);

                // Builds the ContextEntity list, each entity carrying a SourceProperty sub-list
                // limited to readable properties by CanRead; this nesting is why ExecuteAction
                // looks for the source property in the context entity's SubParameter.
                StaticParameterListData dataSource = PropertyHelper.GetContextEntitiesWithProperties(
                    session,
                    stateMachine,
                    ConfigurationParameterValueKind.All,
                    predicate: CopyPropertyAction.CanRead,
                    contextEntityParameterName: PARAMETER_CONTEXT_ENTITY,
                    propertyParameterName: PARAMETER_SOURCE_PROPERTY);

                processConfigurationTypeData.StaticParameterList.Add(dataSource);
            }
            catch (Exception exception)
            {
                return processConfigurationTypeData;
            }

            return processConfigurationTypeData;
        }

        /// <summary>
        /// Action to executed
        /// </summary>
        public override void ExecuteAction(
            RiaSession session, 
            IElement contextElement, 
            ITransitionType transition,
            IStateMachineAction actionEntity,
            ConfigurationType actionConfiguration, 
            InvokeType invokeType)
        {
            // Without an element there is nothing to copy; this and each guard below return
            // without logging.
            if (contextElement == null)
            {
                return;
            }

            Parameter contextEntity = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_CONTEXT_ENTITY);

            if (contextEntity == null)
            {
                return;
            }

            // Stops when the configured context entity does not correspond to the current element,
            // so a configuration made for one entity is not applied to another.
            if (!(StateMachineParameterDataHelper.ConfigurationContextCorrespondsToCurrentElement(session, contextEntity, contextElement)))
            {
                return;
            }

            // The source property is looked up under the context entity and the target property at
            // top level, matching how GetAction nested the lists.
            Parameter contextProperty = contextEntity.SubParameter.FirstOrDefault(p => p.Id == PARAMETER_SOURCE_PROPERTY);
            Parameter targetEntity = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_TARGET_PROPERTY);

            if (contextProperty == null || targetEntity == null)
            {
                return;
            }

            try
            {
                // The entity is fetched again through the entity service by its id, and the
                // Project comes from the element's context; if either is missing, nothing is
                // written.
                object sourceObject = EntityService.QueryEntity(
                        session, EntityService.GetEntityId(session, contextElement));

                var targetObject = contextElement.GetElementContext() as Project;

                if (sourceObject == null || targetObject == null)
                {
                    return;
                }

                // The stored parameter values are cast to string; a value of another type throws
                // InvalidCastException, which the catch below logs.
                string sourcePropertyName = (string)contextProperty.Value;
                string targetPropertyName = (string)targetEntity.Value;

                object sourceValue;

                // When the source property cannot be read, an empty string is written in its
                // place.
                if (!PropertyReader.TryGetPropertyValue(
                    session, 
                    sourceObject, 
                    sourcePropertyName, 
                    out sourceValue))
                {
                    sourceValue = string.Empty;
                }


                PropertyWriter.SetPropertyValue(
                   session,
                   targetObject,
                   targetPropertyName,
                   sourceValue);
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so the caller sees no error from a
                // failed copy.
                _logger.Error("Copying the property value to the project failed.", exception);
            }
        }
    }

    /// <summary>
    /// Copy property value from project to process data
    /// </summary>
    public class CopyPropertyFromProjectAction : BaseAction
    {
        #region private fields

        private static readonly ILog _logger = LogManager.GetLogger(
            MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Same ids as in the class above, but with the roles swapped: TargetProperty is the
        /// sub-parameter under ContextEntity and SourceProperty is the top-level Project property.
        /// </summary>
        private const string PARAMETER_CONTEXT_ENTITY = "ContextEntity";
        private const string PARAMETER_SOURCE_PROPERTY = "SourceProperty";
        private const string PARAMETER_TARGET_PROPERTY = "TargetProperty";

        #endregion

        /// <summary>
        /// Name of this action
        /// </summary>
        public override string Name
        {
            get { return "CopyPropertyFromProjectAction"; }
        }

        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // Here the Project is the copy source, so again the action is only offered when the
            // element context is a Project.
            return stateMachine.GetElementContext() is Project;
        }

        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            var processConfigurationTypeData = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = this.GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
                InputParameter = new ViewDataCollection<InputParameterData>(),
                SupportedInvokeTypes = SupportedInvokeTypes.ToList()
            };

            try
            {
                // The context entity list comes first here, with a TargetProperty sub-list limited
                // to writable properties by CanWrite.
                StaticParameterListData dataSource = PropertyHelper.GetContextEntitiesWithProperties(
                    session, 
                    stateMachine, 
                    ConfigurationParameterValueKind.All,
                    predicate: CopyPropertyAction.CanWrite,
                    contextEntityParameterName: PARAMETER_CONTEXT_ENTITY,
                    propertyParameterName: PARAMETER_TARGET_PROPERTY );

                processConfigurationTypeData.StaticParameterList.Add(dataSource);

                var element = stateMachine.GetElementContext();

                var dataTarget = new StaticParameterListData
                {
                    Id = PARAMETER_SOURCE_PROPERTY,
                    StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
                };

                // Project properties that pass CanRead form the top-level list; despite the
                // variable name dataTarget, it carries the SourceProperty id.
                PropertyHelper.GetProperties(session, element, typeof(Project), dataTarget, session.GetGlobalStereoTypeByType(typeof(Project)), null, ConfigurationParameterValueKind.All, false, true, CopyPropertyAction.CanRead);

                processConfigurationTypeData.StaticParameterList.Add(dataTarget);
            }
            catch (Exception exception)
            {
                // As in the class above, a failure while filling the lists returns whatever was
                // added before it.
                return processConfigurationTypeData;
            }

            return processConfigurationTypeData;
        }

        /// <summary>
        /// Action to executed
        /// </summary>
        public override void ExecuteAction(
            RiaSession session, 
            IElement contextElement, 
            ITransitionType transition, 
            IStateMachineAction actionEntity, 
            ConfigurationType actionConfiguration,
            InvokeType invokeType)
        {
            if (contextElement == null)
            {
                return;
            }

            Parameter contextEntity = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_CONTEXT_ENTITY);

            if (contextEntity == null)
            {
                return;
            }

            if (!(StateMachineParameterDataHelper.ConfigurationContextCorrespondsToCurrentElement(session, contextEntity, contextElement)))
            {
                return;
            }

            // This mirrors the lookup in CopyPropertyToProjectAction: the source comes from the
            // top level and the target from the context entity's sub-parameters.
            Parameter sourceProperty = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_SOURCE_PROPERTY);
            Parameter contextProperty = contextEntity.SubParameter.FirstOrDefault(p => p.Id == PARAMETER_TARGET_PROPERTY);

            if (sourceProperty == null || contextProperty == null)
            {
                return;
            }

            try
            {
                // In this direction the queried entity receives the value and the Project supplies
                // it.
                object targetObject = EntityService.QueryEntity(
                        session, EntityService.GetEntityId(session, contextElement));

                var sourceObject = contextElement.GetElementContext() as Project;

                if (targetObject == null || sourceObject == null)
                {
                    return;
                }

                string sourcePropertyName = (string)sourceProperty.Value;
                string targetPropertyName = (string)contextProperty.Value;

                object sourceValue;

                // When the Project property cannot be read, an empty string is written to the
                // entity in its place.
                if (!PropertyReader.TryGetPropertyValue(
                    session,
                    sourceObject,
                    sourcePropertyName,
                    out sourceValue))
                {
                    sourceValue = string.Empty;
                }


                PropertyWriter.SetPropertyValue(
                   session,
                   targetObject,
                   targetPropertyName,
                   sourceValue);
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, the same as in the opposite action.
                _logger.Error("Copying the property value from the project failed.", exception);
            }
        }
    }
}
