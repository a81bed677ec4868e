/*
 * State machine guard that lets a transition on a requirement pass depending on whether an
 * activity-realises-package relationship exists on the package holding it, or on the parent
 * package of any of its references that is not deleted. GetGuard publishes one parameter, Assumed,
 * with two values. Evaluate reads that parameter back from the configuration and returns the
 * result of the matching test. Failing evaluations write a specific message key into _errorMessage
 * for ErrorMessage. IsValid limits the guard to project state machines with a Requirement
 * stereotype and requires a Component with the ActivityComponent namespace in the database.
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
    /// the requirement is assumed or not.
    /// </summary>
    public class RequirementIsAssumedToBacklogGuard : IGuard
    {
        /// <summary>
        /// Holds the generic message key until a failing Evaluate replaces it with a more specific
        /// key; ErrorMessage returns whatever was set last.
        /// </summary>
        private string _errorMessage = "_MESSAGE_|RequirementIsAssumedToBacklogGuard_ErrorMessage";

        #region Constants

        /// <summary>
        /// Parameter id shared by GetGuard and Evaluate. The two value constants serve as both
        /// display name and stored value, and Evaluate matches the stored value against them
        /// exactly.
        /// </summary>
        private const string PARAMETER_ASSUMED = "Assumed";
        private const string PARAMETERVALUE_IS_ASSUMED = "RequirementIsAssumedToBacklogGuard_is_assumed";
        private const string PARAMETERVALUE_IS_NOT_ASSUMED = "RequirementIsAssumedToBacklogGuard_is_not_assumed";

        #endregion Constants

        #region Properties

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IClass.Name"/>
        public string Name { get { return "RequirementIsAssumedToBacklogGuard"; } }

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

            // The guard is offered only if at least one Component whose Namespace equals the
            // ActivityComponent namespace is found by this query.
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

            // One parameter with exactly two allowed values, each shown and stored as the same key
            // string.
            var parameterList = new StaticParameterListData
            {
                Id = PARAMETER_ASSUMED,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()
            };

            parameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_IS_ASSUMED, Value = PARAMETERVALUE_IS_ASSUMED });
            parameterList.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_IS_NOT_ASSUMED, Value = PARAMETERVALUE_IS_NOT_ASSUMED });
            result.StaticParameterList.Add(parameterList);

            return result;
        }

        /// <see cref="Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.IGuard.Evaluate"/>
        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            // The context element is reloaded by its entity id; anything that is not a Requirement
            // fails without a specific message.
            var requirement = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement)) as Requirement;
            if (requirement == null)
            {
                return false;
            }

            var parameterAssumed = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_ASSUMED);
            // A missing parameter, or one with a null value, is reported as invalid configuration.
            if (parameterAssumed == null || parameterAssumed.Value == null)
            {
                _errorMessage = "_MESSAGE_|RequirementIsAssumedToBacklogGuard_ErrorMessage_InvalidConfiguration";
                return false;
            }

            // The requirement counts as assumed when its own Package has any
            // ActivityRealizePackageRships; the package is null-checked first, so a requirement
            // without a package falls through to the reference test.
            if (parameterAssumed.Value.ToString() == PARAMETERVALUE_IS_ASSUMED)
            {
                if (requirement.Package != null && requirement.Package.ActivityRealizePackageRships.Any())
                {
                    return true;
                }

                // A reference counts only if it is not marked deleted and its parent package has
                // at least one ActivityRealizePackageRship. Example: a requirement whose own
                // package has no such relationship, but which is referenced from a package
                // realised by an activity, passes. If that reference is deleted, the requirement
                // fails with RequirementIsNotAssumed.
                if (requirement.RequirementReferences.Any(reference => !reference.IsEntityDeleted && reference.ParentPackage != null && reference.ParentPackage.ActivityRealizePackageRships.Any()))
                {
                    return true;
                }

                _errorMessage = "_MESSAGE_|RequirementIsAssumedToBacklogGuard_ErrorMessage_RequirementIsNotAssumed";
                return false;
            }

            if (parameterAssumed.Value.ToString() == PARAMETERVALUE_IS_NOT_ASSUMED)
            {
                // Both conditions repeat the tests of the assumed branch and are evaluated before
                // the decision. The guard passes only when neither holds, so a single live
                // reference in a realised package is enough to fail it.
                var isAssumedByParentRequirement = requirement.Package != null && requirement.Package.ActivityRealizePackageRships.Any();
                var isAssumedByReferencedRequirement = requirement.RequirementReferences.Any(reference => !reference.IsEntityDeleted && reference.ParentPackage != null && reference.ParentPackage.ActivityRealizePackageRships.Any());

                if (!isAssumedByParentRequirement && !isAssumedByReferencedRequirement)
                {
                    return true;
                }

                _errorMessage = "_MESSAGE_|RequirementIsAssumedToBacklogGuard_ErrorMessage_RequirementIsAssumed";
                return false;
            }

            // Any other stored value is treated as invalid configuration.
            _errorMessage = "_MESSAGE_|RequirementIsAssumedToBacklogGuard_ErrorMessage_InvalidConfiguration";
            return false;
        }

        #endregion Methods
    }
}
