/*
 * Lets a process transition depend on whether the current user belongs to a chosen group of the
 * project that owns the element. GetGuard offers the project's groups, shown by name and stored by
 * group id, and an In/NotIn membership choice. Evaluate reads both stored parameters back,
 * resolves the user's project user and the group, and compares recursive membership with the
 * chosen mode. A missing project, user, parameter or group, or a parameter of the wrong type,
 * makes Evaluate return false.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
    /// <summary>
    /// A guard that checks wether the current user is a member or not a member of a certain project goup.
    /// </summary>
    public class ProjectUserGuard : IGuard
    {
        public string Name
        {
            get { return "ProjectUserGuard"; }
        }

        /// <summary>
        /// The guard is offered only when the state machine's element context is a Project.
        /// </summary>
        public bool IsValid(RiaSession session, IStateMachine stateMachine, System.Collections.Generic.IEnumerable<IStereoType> contextStereoTypes)
        {
            var project = stateMachine.GetElementContext() as Project;
            if (project == null)
                return false;

            return true;
        }

        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, System.Collections.Generic.IEnumerable<IStereoType> contextStereoTypes)
        {
            var guard = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = true,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            var parametersMembership = new StaticParameterListData
            {
                Id = PARAMETER_MEMBERSHIP,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            parametersMembership.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_MEMBERSHIP_IN, Value = PARAMETERVALUE_MEMBERSHIP_IN });
            parametersMembership.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_MEMBERSHIP_NOTIN, Value = PARAMETERVALUE_MEMBERSHIP_NOTIN });

            // The group list is added only for a project context and always before the membership
            // list.
            var context = stateMachine.GetElementContext(session) as Project;
            if (context != null)
            {
                var parametersProjectGroups = new StaticParameterListData
                {
                    Id = PARAMETER_PROJECTGROUP,
                    StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
                };
                foreach (var pg in context.ProjectGroups)
                {
                    parametersProjectGroups.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = pg.Name, Value = pg.GroupId });
                }

                guard.StaticParameterList.Add(parametersProjectGroups);
            }


            guard.StaticParameterList.Add(parametersMembership);

            return guard;
        }

        private const string PARAMETER_PROJECTGROUP = "ProjectGroup";
        private const string PARAMETER_MEMBERSHIP = "Membership";
        private const string PARAMETERVALUE_MEMBERSHIP_IN = "ProjectUserGuard_Membership_In";
        private const string PARAMETERVALUE_MEMBERSHIP_NOTIN = "ProjectUserGuard_Membership_NotIn";

        public bool Evaluate(RiaSession session, IElement contextElement, Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration.ConfigurationType guardConfiguration)
        {
            // The project is resolved from the evaluated element, not from the state machine.
            var project = contextElement.GetElementContext(session) as Project;
            if (project == null)
                return false;

            var user = session.GetDatabaseUser().GetProjectUser(project);
            if (user == null) //do not allow project-admin to complete a process
                return false;

            var membershipParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_MEMBERSHIP);
            // The stored values must have the types GetGuard wrote: a string key for membership
            // and a Guid for the group.
            if (membershipParameter == null || !(membershipParameter.Value is String))
                return false;

            var projectGroupParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_PROJECTGROUP);
            if (projectGroupParameter == null || !(projectGroupParameter.Value is Guid))
                return false;

            // Any membership string other than the In key counts as NotIn.
            var isIn = ((string)membershipParameter.Value).Equals(PARAMETERVALUE_MEMBERSHIP_IN);
            var projectGroupId = (Guid)projectGroupParameter.Value;

            // A configured group no longer found in the project makes the guard fail.
            var projectGroup = project.ProjectGroups.FirstOrDefault(cur => cur.GroupId == projectGroupId);
            if (projectGroup == null)
                return false;

            var isMemberOfGroup = user.IsMemberOfGroupRecursive(projectGroup);

            // In + member is true, In + non-member is false, NotIn + member is false, and NotIn +
            // non-member is true.
            return isIn == isMemberOfGroup;
        }

        /// <summary>
        /// The same constant key is returned whichever check failed.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return "_MESSAGE_|ProjectUserGuard_ErrorMessage";
            }
        }
    }
}
