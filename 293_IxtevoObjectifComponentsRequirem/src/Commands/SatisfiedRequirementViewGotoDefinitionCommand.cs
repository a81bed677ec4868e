/*
 * Implements go-to-definition for a satisfied-requirement entry. Both Execute overloads pass
 * RequirementtId, the service and operation ids from the properties, and the refresh list to
 * GotoDefinitionService. The void overload takes its async flag from GetExecuteAsync, which only
 * defers to the base class. The overload that returns a ViewModel takes the flag from its caller
 * and returns the result of QueryContextBrowser. GetInputViewModels yields a single input built
 * from the same RequirementtId.
 */
#region Namespaces

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

#endregion Namespaces

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SatisfiedRequirementViewGotoDefinitionCommand : ExecuteCmd<SatisfiedRequirementViewModel>
    {
        #region Properties

        /// <summary>
        /// The ModelServiceId of the InternalServiceModel to execute
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        /// <summary>
        /// The OperationId of the InternalServiceModel to execute
        /// </summary>
        protected override string OperationId
        {
            get
            {
                return "QueryBrowserForGotoDefinition";
            }
        }
        #endregion

        #region Methods
        protected override IEnumerable<ViewModel> GetInputViewModels(SatisfiedRequirementViewModel contextViewModel)
        {
            // Yields exactly one input view model, built only when the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.RequirementtId);
        }

        protected override List<ViewModel> GetViewModelsToRefresh(SatisfiedRequirementViewModel contextViewModel)
        {
            // Only the entry itself is listed for refresh after the operation.
            return new List<ViewModel>() { contextViewModel};
        }

        protected override bool GetExecuteAsync(SatisfiedRequirementViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #region Overrides of ViewModelCommand

        public override void Execute(SatisfiedRequirementViewModel contextViewModel, object contextView)
        {
            // Navigates without returning anything; the refresh list is rebuilt on each call.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.RequirementtId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        public override ViewModel Execute(SatisfiedRequirementViewModel contextViewModel, bool executeAsync)
        {
            // Same arguments as the void overload, but the browser view model is returned to the
            // caller instead of being shown here.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.RequirementtId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
        #endregion
        #endregion
    }
}
