/*
 * Navigates from a contained-in row of a requirement dialog to the definition of that row's
 * SourceRequirement. Both Execute overloads pass the core browser service id, the
 * QueryBrowserForGotoDefinition operation and the refresh list to GotoDefinitionService. The void
 * overload runs the navigation itself, while the other returns the queried browser view model and
 * lets the caller choose whether it runs asynchronously.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Goto definition command for contained in table dialog.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.List)]
    [IsSessionContextIndependent]
    public class RequirementDialogContainedInViewGotoDefinitionCommand : ExecuteCmd<RequirementDialogContainedInViewModel>
    {
        /// <inheritdoc/>
        protected override string ModelServiceId
        {
            get
            {
                // The operation runs on the core browser service.
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        /// <inheritdoc/>
        protected override string OperationId
        {
            get
            {
                // The operation name is shared by both Execute overloads through this property.
                return "QueryBrowserForGotoDefinition";
            }
        }

        /// <inheritdoc/>
        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementDialogContainedInViewModel contextViewModel)
        {
            // A single input view model, built from the source requirement's entity id, is passed
            // to the operation.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.SourceRequirement.EntityId);
        }

        /// <inheritdoc/>
        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogContainedInViewModel contextViewModel)
        {
            // Only the contained-in view model itself is refreshed after navigation.
            return new List<ViewModel> { contextViewModel };
        }

        /// <inheritdoc/>
        protected override bool GetExecuteAsync(RequirementDialogContainedInViewModel contextViewModel)
        {
            // This override keeps the base decision on asynchronous execution unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(RequirementDialogContainedInViewModel contextViewModel, object contextView)
        {
            // The asynchronous flag comes from GetExecuteAsync, unlike the other overload, which
            // takes it from the caller.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.SourceRequirement.EntityId, this.ModelServiceId, this.OperationId, this.GetViewModelsToRefresh(contextViewModel), this.GetExecuteAsync(contextViewModel));
        }

        /// <inheritdoc/>
        public override ViewModel Execute(RequirementDialogContainedInViewModel contextViewModel, bool executeAsync)
        {
            // Returns the browser view model for the source requirement, running synchronously or
            // asynchronously as the caller's executeAsync flag says.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.SourceRequirement.EntityId, this.ModelServiceId, this.OperationId, this.GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
