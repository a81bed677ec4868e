/*
 * Navigates from an interested-stakeholder view to the definition of the referenced stakeholder
 * through GotoDefinitionService, using the browser service id and the
 * "QueryBrowserForGotoDefinition" operation. There are two entry points: the view-based Execute
 * starts the navigation, while the other returns the browser view model from QueryContextBrowser
 * and lets the caller choose asynchrony. Both pass StakeholderId, the same service and operation
 * ids, and the context view model as the list to refresh.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.List)]
    [IsSessionContextIndependent]
    public class InterestedStakeholderViewGotoDefinitionCommand : ExecuteCmd<InterestedStakeholderViewModel>
    {
        #region Properties
        /// <summary>
        /// Both Execute overloads pass these two identifiers on to the service, which selects the
        /// model service and the operation to run.
        /// </summary>
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
        protected override string OperationId { get { return "QueryBrowserForGotoDefinition"; } }
        #endregion
        #region Protected methods
        /// <summary>
        /// Yields a single input view model built from the stakeholder id.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(InterestedStakeholderViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.StakeholderId);
        }

        /// <summary>
        /// Only the context view model itself is listed for refresh after navigation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(InterestedStakeholderViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(InterestedStakeholderViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        #endregion
        #region Public methods
        public override void Execute(InterestedStakeholderViewModel contextViewModel, object contextView)
        {
            // The async flag here comes from GetExecuteAsync, which defers to the base class.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.StakeholderId, this.ModelServiceId, this.OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        /// <summary>
        /// Unlike the view-based overload, the caller decides asynchrony and the resulting browser
        /// view model is returned.
        /// </summary>
        public override ViewModel Execute(InterestedStakeholderViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.StakeholderId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
        #endregion
    }
}
