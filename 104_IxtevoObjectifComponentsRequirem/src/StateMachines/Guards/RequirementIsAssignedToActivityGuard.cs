/*
 * State machine guard that lets a transition on a requirement pass depending on whether the
 * requirement has any activity-realises-requirement relationships. GetGuard offers a single
 * parameter, Assigned, whose two values choose whether such a relationship is required or
 * forbidden. Evaluate reads that parameter back from the guard configuration. IsValid makes the
 * guard available only for project state machines with a Requirement stereotype, and only when a
 * Component row with the ActivityComponent namespace exists in the database. When Evaluate fails
 * for a specific reason it stores a message key in _errorMessage, which ErrorMessage reports to
 * the caller.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.StateMachines.Guards
{
    /// <summary>
    /// A guard that returns <code>true</code> if
    /// the requirement is assigned to an activity or not.
    /// </summary>
    public class RequirementIsAssignedToActivityGuard : IGuard
    {
        /// <summary>
        /// Holds the generic message key until a failing Evaluate replaces it with a more specific
        /// key; ErrorMessage returns whatever was set last.
        /// </summary>
        private string _errorMessage = "_MESSAGE_|RequirementIsAssignedToActivityGuard_ErrorMessage";

        #region Constants

        /// <summary>
        /// Parameter id that GetGuard publishes and Evaluate looks up. Evaluate compares the stored
        /// value against the two value strings exactly, so changing either one sends configurations
        /// saved with the old text to the invalid-configuration message.
        /// </summary>
        private const string PARAMETER_ASSIGNED = "Assigned";
        private const string PARAMETERVALUE_IS_ASSIGNED = "RequirementIsAssignedToActivityGuard_is_assigned";
        private const string PARAMETERVALUE_IS_NOT_ASSIGNED = "RequirementIsAssignedToActivityGuard_is_not_assigned";

        #endregion Constants

        #region Properties

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IClass.Name"/>
        public string Name { get { return "RequirementIsAssignedToActivityGuard"; } }

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IGuard.ErrorMessage"/>
        public string ErrorMessage { get { return _errorMessage; } }

        #endregion Properties

        #region Methods

        public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            if (!(stateMachine.GetElementContext() is Project))
            {
                return false;
            }

            if (!contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("Requirement")))
            {
                return false;
            }

            // The guard is usable only when the activity component is registered. The query loads
            // every Component whose Namespace equals the ActivityComponent namespace, and the
            // guard is valid if at least one is found.
            var components = session.GetNHibernateSession()
                .CreateCriteria<Component>()
                .Add(NHibernate.Criterion.Restrictions.Eq("Namespace", "Ixtevo.Objectif.Components.ActivityComponent"))
                .List<Component>();

            return components.Any();
        }

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IClass.GetProcessConfigurationType"/>
        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            var result = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>()
            };

            // The single parameter lists its two allowed values, each shown and stored as the same
            // key string.
            var parameterList = new StaticParameterListData
            {
                Id = PARAMETER_ASSIGNED,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            parameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_IS_ASSIGNED, Value = PARAMETERVALUE_IS_ASSIGNED });
            parameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_IS_NOT_ASSIGNED, Value = PARAMETERVALUE_IS_NOT_ASSIGNED });
            result.StaticParameterList.Add(parameterList);

            return result;
        }

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IGuard.Evaluate"/>
        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            // The context element is resolved to its entity id and reloaded. Anything that is not
            // a Requirement fails the guard without setting a specific message.
            var requirement = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement)) as Requirement;
            if (requirement == null)
            {
                return false;
            }

            var parameterAssigned = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_ASSIGNED);
            // A missing parameter, or one with no value, counts as invalid configuration.
            if (parameterAssigned == null || parameterAssigned.Value == null)
            {
                _errorMessage = "_MESSAGE_|RequirementIsAssignedToActivityGuard_ErrorMessage_InvalidConfiguration";
                return false;
            }

            // Example: with the is_assigned value, a requirement with one ActivityRealizeReqRship
            // passes, while one with none fails with the RequirementIsNotAssigned key. The
            // is_not_assigned value reverses both outcomes.
            if (parameterAssigned.Value.ToString() == PARAMETERVALUE_IS_ASSIGNED)
            {
                if (requirement.ActivityRealizeReqRships.Any())
                {
                    return true;
                }

                _errorMessage = "_MESSAGE_|RequirementIsAssignedToActivityGuard_ErrorMessage_RequirementIsNotAssigned";
                return false;
            }

            if (parameterAssigned.Value.ToString() == PARAMETERVALUE_IS_NOT_ASSIGNED)
            {
                if (!requirement.ActivityRealizeReqRships.Any())
                {
                    return true;
                }

                _errorMessage = "_MESSAGE_|RequirementIsAssignedToActivityGuard_ErrorMessage_RequirementIsAssigned";
                return false;
            }

            // Any other stored value is treated as invalid configuration.
            _errorMessage = "_MESSAGE_|RequirementIsAssignedToActivityGuard_ErrorMessage_InvalidConfiguration";
            return false;
        }

        #endregion Methods
    }
}
