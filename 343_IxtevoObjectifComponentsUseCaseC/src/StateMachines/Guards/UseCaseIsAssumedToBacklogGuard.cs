/*
 * Implements a process state machine guard that tests whether a use case is assumed to a backlog,
 * meaning its own parent package, or the parent package of any live reference to it, has at least
 * one ActivityRealizePackageRships entry. IsValid limits the guard to state machines in a project
 * context with a use case stereotype. GetGuard describes its single Assumed parameter and the two
 * values it allows, and Evaluate reads that parameter from a configuration to decide. A failed
 * Evaluate leaves a message key in a field that ErrorMessage reports.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.StateMachines.Guards
{
    /// <summary>
    /// Guard which evaluates wether or not a use case is assumed to the backlog.
    /// </summary>
    public class UseCaseIsAssumedToBacklogGuard : IGuard
    {
        /// <summary>
        /// Id of the static parameter that Evaluate looks up in the guard configuration; GetGuard
        /// publishes the parameter list under the same id.
        /// </summary>
        private const string PARAMETER_ASSUMED = "Assumed";
        /// <summary>
        /// The two allowed values serve both as display text and as stored value, and Evaluate
        /// compares the configured value's string form against them.
        /// </summary>
        private const string PARAMETERVALUE_IS_ASSUMED = "UseCaseIsAssumedToBacklogGuard_is_assumed";
        private const string PARAMETERVALUE_IS_NOT_ASSUMED = "UseCaseIsAssumedToBacklogGuard_is_not_assumed";

        /// <inheritdoc cref="IGuard.Name"/>
        public string Name => "UseCaseIsAssumedToBacklogGuard";

        /// <inheritdoc cref="IGuard.IsValid"/>
        public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            // the state machine has to be used in the context of a project
            if (!(stateMachine.GetElementContext() is Project))
            {
                return false;
            }

            // the state machine has to be considered for the context stereo type
            return contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("UseCase"));
        }

        /// <inheritdoc cref="IGuard.GetGuard"/>
        public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
        {
            var processConfigurationTypeData = new ProcessConfigurationTypeData
            {
                Id = Name,
                FullTypeName = GetType().FullName,
                AllowMultiple = false,
                StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
            };

            var assumedParameterListData = new StaticParameterListData
            {
                Id = PARAMETER_ASSUMED,
                StaticParameterListValues = new ViewDataCollection<ParameterListValueData>(),
            };

            // DisplayName equals Value for both entries, and that value is exactly the string
            // Evaluate later matches.
            assumedParameterListData.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_IS_ASSUMED, Value = PARAMETERVALUE_IS_ASSUMED });
            assumedParameterListData.StaticParameterListValues.Add(new ParameterListValueData { DisplayName = PARAMETERVALUE_IS_NOT_ASSUMED, Value = PARAMETERVALUE_IS_NOT_ASSUMED });
            processConfigurationTypeData.StaticParameterList.Add(assumedParameterListData);

            return processConfigurationTypeData;
        }

        /// <inheritdoc cref="IGuard.Evaluate"/>
        public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
        {
            // A context element that is not an IUseCase fails without setting a message, so
            // ErrorMessage keeps returning whatever was set before.
            if (!(contextElement is IUseCase useCase))
            {
                return false;
            }

            var parameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_ASSUMED);

            // A configuration lacking the Assumed parameter, or holding it with a null value,
            // counts as invalid.
            if (parameter == null || parameter.Value == null)
            {
                _errorMessage = "_MESSAGE_|UseCaseIsAssumedToBacklogGuard_ErrorMessage_InvalidConfiguration";
                return false;
            }

            if (parameter.Value.ToString() == PARAMETERVALUE_IS_ASSUMED)
            {
                // The use case's own parent package is checked first; when it has any
                // ActivityRealizePackageRships entry, the method returns before the references are
                // loaded.
                if (useCase.Parent != null && useCase.Parent.ActivityRealizePackageRships.Any())
                {
                    return true;
                }
                var useCaseReferences = useCase.GetUseCaseReferences(session);
                // References flagged deleted or without a parent package are ignored; for example,
                // with three references, one deleted and one whose package has no entries, the use
                // case counts as assumed only if the third reference's package has one.
                var useCases = useCaseReferences.Where(reference => !reference.IsEntityDeleted && reference.ParentPackage != null && reference.ParentPackage.ActivityRealizePackageRships.Any());
                if (useCases.Any())
                {
                    return true;
                }
                else
                {
                    _errorMessage = "_MESSAGE_|UseCaseIsAssumedToBacklogGuard_ErrorMessage_UseCaseIsNotAssumed";
                    return false;
                }
            }
            else if (parameter.Value.ToString() == PARAMETERVALUE_IS_NOT_ASSUMED)
            {
                // Both conditions match those in the assumed branch, with the result inverted: the
                // use case passes only when neither its parent nor any live reference's package
                // has an ActivityRealizePackageRships entry.
                var use_case = useCase.Parent != null && useCase.Parent.ActivityRealizePackageRships.Any();
                var useCaseReferences = useCase.GetUseCaseReferences(session);
                var useCases = useCaseReferences.Where(reference => !reference.IsEntityDeleted && reference.ParentPackage != null && reference.ParentPackage.ActivityRealizePackageRships.Any());

                if (use_case)
                {
                    _errorMessage = "_MESSAGE_|UseCaseIsAssumedToBacklogGuard_ErrorMessage_UseCaseIsAssumed";
                    return false;
                }
                else if (useCases.Any())
                {
                    _errorMessage = "_MESSAGE_|UseCaseIsAssumedToBacklogGuard_ErrorMessage_UseCaseIsAssumed";
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // A value matching neither allowed string is treated the same as a missing parameter.
            _errorMessage = "_MESSAGE_|UseCaseIsAssumedToBacklogGuard_ErrorMessage_InvalidConfiguration";
            return false;
        }

        /// <inheritdoc cref="IGuard.ErrorMessage"/>
        public string ErrorMessage => _errorMessage;

        #region Privates

        /// <summary>
        /// Holds the message key of the most recent failure. Only failure paths assign it, so a
        /// success leaves the earlier key in place, and a new instance starts with a generic key.
        /// </summary>
        private string _errorMessage = "_MESSAGE_|UseCaseIsAssumedToBacklogGuard_ErrorMessage";
        #endregion
    }
}
