using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
    /// <summary>
    /// Checks whether the pre-configured navigation path leads to the current user's project user.
    /// </summary>
    public class AssociatedProjectUserGuard : IGuard
    {
        /// <summary>
        /// Logger instance for standard logging
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AssociatedProjectUserGuard));

        /// <summary>
        /// Helper class for converting natvigation paths to project users.
        /// </summary>
        private readonly NavigationPathToProjectUserService _navigationPathToProjectUserService = new NavigationPathToProjectUserService();

        /// <summary>
        /// Key that ties the configured parameter in GetGuard to the lookup in Evaluate; both sides
        /// must use the same string.
        /// </summary>
        private const string PARAMETER_NAVIGATION_PATH = "NavigationPath";

        /// <summary>
        /// Unique Identifier of the state guard
        /// </summary>
        public string Name
        {
            // Serves as the configuration Id in GetGuard, so renaming it breaks the match with
            // stored guard configurations.
            get { return "AssociatedProjectUserGuard"; }
        }

        /// <summary>
        /// The guard is offered only for state machines whose context element is a Project.
        /// </summary>
        public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            IElement contextElement = stateMachine.GetElementContext();
            return contextElement is Project;
        }

        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // Build guard configuration and return
            ProcessConfigurationTypeData guardConfiguration = new ProcessConfigurationTypeData
            {
                Id = this.Name,
                FullTypeName = this.GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            StaticParameterListData staticParameterList = new StaticParameterListData
            {
                Id = PARAMETER_NAVIGATION_PATH,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            // The same path can come back more than once, so values are deduplicated by their
            // string form before being listed.
            foreach (NavigationPath navigationPath in this._navigationPathToProjectUserService.GetNavigationPaths(session, stateMachine, contextStereoTypes))
            {
                string navPath = navigationPath.ToString();
                // Value holds the path's ToString(), and Evaluate later matches it against that
                // same string form.
                if (!staticParameterList.StaticParameterListValues.Items.Any(item => item.Value.ToString() == navPath))
                {
                    ParameterListValueData parameterListValue = new ParameterListValueData
                    {
                        DisplayName = navigationPath.GetDisplayName(),
                        Value = navPath,
                        LocalizationKeyInfos = navigationPath.GetLocalizationKeyInfos()
                    };
                    staticParameterList.StaticParameterListValues.Add(parameterListValue);
                }
            }

            guardConfiguration.StaticParameterList.Add(staticParameterList);

            return guardConfiguration;
        }

        /// <summary>
        /// Specifies or validates the state change.
        /// </summary>
        /// <param name="session">The session in which the method is called.</param>
        /// <param name="contextElement">The element concerning the event.</param>
        /// <param name="guardConfiguration">The guard configuration.</param>
        /// <returns>True if the event execution is allowed, else false.</returns>
        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            // A null element can never pass the guard.
            if (contextElement == null)
            {
                return false;
            }

            // The project users are resolved from the queried entity rather than from the element
            // itself.
            object contextEntity = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement));

            Project project = contextElement.GetElementContext(session) as Project;
            if (project == null)
            {
                return false;
            }

            DatabaseUser currentUser = session.GetDatabaseUser();
            // A user with no membership in the element's project is refused before any path is
            // walked.
            ProjectUser currentProjectUser = currentUser.GetProjectUser(project);
            if (currentProjectUser == null)
            {
                return false;
            }

            Parameter navigationPath = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_NAVIGATION_PATH);
            // A missing or non-string parameter counts as a failed check, not as an error.
            if (navigationPath == null || !(navigationPath.Value is string))
            {
                return false;
            }

            string navigationPathAsString = navigationPath.Value.ToString();
            // The paths are rebuilt from the current state machine and its stereotypes, so a
            // stored path passes only while it is still offered there.
            IStateMachine stateMachine = contextElement.CurrentState.StateMachine;

            NavigationPath navPath = this._navigationPathToProjectUserService
                .GetNavigationPaths(session, stateMachine, stateMachine.StereoTypeBehaviours
                    .Select(stb => stb.StereoType))
                .FirstOrDefault(path => path.ToString().Equals(navigationPathAsString));

            // A stored path that no longer matches any available path makes the guard fail.
            if (navPath == null)
            {
                return false;
            }

            // Membership is compared by Id, not by reference, so instances loaded separately still
            // match.
            return this._navigationPathToProjectUserService
                .GetProjectUsers(session, contextEntity, null, navPath.Path)
                .Any(pu => pu.Id == currentProjectUser.Id);
        }

        /// <summary>
        /// Gets the error message about why the guard fails.
        /// <para>If the message contains a | (Pipe) character, the assertion of resources occurs, the content of the message before the | should contain the resource key and the content after the | should contain the complex resource key</para>
        /// </summary>
        public string ErrorMessage
        {
            // The part before the pipe is the resource key and the part after it is the complex
            // key.
            get { return "_MESSAGE_|AssociatedProjectUserGuard_ErrorMessage"; }
        }
    }
}
