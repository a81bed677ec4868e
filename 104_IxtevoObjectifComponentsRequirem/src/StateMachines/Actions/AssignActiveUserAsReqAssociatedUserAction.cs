/*
 * State machine action that, when a transition fires on a requirement in a project, adds the
 * current database user's project user to the requirement's associated project users. IsValid
 * limits the action to project state machines whose context stereotypes include Requirement or one
 * of its substereotypes. GetAction describes the action as a configuration type with no static
 * parameters that may appear only once per configuration. ExecuteAction delegates to
 * AssignActiveProjectUser. That method returns without change when the project, the project user
 * or a Requirement element cannot be resolved, or when the user is already associated.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.StateMachines.Actions
{
    /// <summary>
    /// This action assigns the active user of the current project as associated user to the current requirement,
    /// unless that user is already assigned. The new associated user gets the remaining working time
    /// (percent = 100 - total of working times of associated users of the requirement, limited to 0..100).
    /// </summary>
    public class AssignActiveUserAsReqAssociatedUserAction : BaseAction
    {
        /// <summary>
        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IClass.Name"/>
        /// </summary>
        public override string Name { get { return "AssignActiveUserAsReqAssociatedUserAction"; } }

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IClass.IsValid"/>
        #region IsValidAction
        public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // Both checks must pass; a non-project context or a stereotype set without Requirement
            // makes the action unavailable.
            if (!(stateMachine.GetElementContext() is Project))
            {
                return false;
            }

            if (!contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("Requirement")))
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IClass.GetProcessConfigurationType"/>
        public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
        {
            // AllowMultiple is false and the static parameter list is left empty, so the action is
            // configured without parameters.
            return new ProcessConfigurationTypeData()
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };
        }

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IAction.ExecuteAction"/>
        public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
        {
            AssignActiveProjectUser(session, contextElement);
        }

        /// <summary>
        /// Ordnet den ProjectUser des aktuellen Anwenders der Anforderung zu, sofern er noch nicht zugeordnet ist.
        /// Er erhaelt die noch freie WorkingTime der Anforderung (begrenzt auf 0 bis 100).
        /// </summary>
        private static void AssignActiveProjectUser(RiaSession session, IElement contextElement)
        {
            // Each early return below leaves the requirement untouched. This makes the action a
            // no-op for contexts outside a project, for users with no project user in that
            // project, and for elements that are not requirements.
            var project = contextElement.GetElementContext(session) as Project;
            if (project == null)
            {
                return;
            }

            var databaseUser = session.GetDatabaseUser();
            var elementContextProjectUser = databaseUser.GetProjectUser(project);
            if (elementContextProjectUser == null)
            {
                return;
            }

            var domainElement = contextElement as IDomainElement;

            // The subtype name must equal Requirement's full type name exactly; any other element
            // kind is left alone.
            if (domainElement == null || domainElement.SubtypeName != typeof(Requirement).FullName)
            {
                return;
            }

            var requirement = new Requirement(session, domainElement);

            var hasAlreadyAssignedProjectUser = requirement.ChildAssociatedProjectUsers.FirstOrDefault(apu => apu.ProjectUser == elementContextProjectUser);
            if (hasAlreadyAssignedProjectUser != null)
            {
                // Anwender ist bereits zugeordnet - fertig.
                return;
            }

            // Example: existing working times of 30 and 50 give 100 - 80 = 20 for the new user.
            // With no associated users the new user gets 100. A total of 120 gives -20, which the
            // clamp below turns into 0.
            var assignableWorkingTime = 100 - requirement.ChildAssociatedProjectUsers.Sum(apu => apu.WorkingTime);

            // Parent and Requirement both point at the requirement, linking the new record to it;
            // Name is set to the empty string.
            hasAlreadyAssignedProjectUser = new AssociatedProjectUser(session)
            {
                Parent = requirement,
                Requirement = requirement,
                ProjectUser = elementContextProjectUser,
                Name = string.Empty,
                WorkingTime = assignableWorkingTime<0 ? 0 : assignableWorkingTime>100 ? 100 : assignableWorkingTime
            };
            // The stereotype is assigned once the object exists, because its runtime type is used
            // to look up the matching project stereotype.
            hasAlreadyAssignedProjectUser.StereoType = project.GetStereoTypeByType(session, hasAlreadyAssignedProjectUser.GetType());
        }
    }
}
