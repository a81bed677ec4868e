/*
 * Opens the definition of the activity behind one realized-by row of a requirement dialog.
 * GetInputViewModels and both Execute overloads take the row's ActivityId and pass it to
 * GotoDefinitionService, and each overload also passes the one-item refresh list from
 * GetViewModelsToRefresh. The bool overload hands over the browser service and operation ids to
 * query the context browser and forwards executeAsync. The contextView overload calls
 * GoToActivityDefinition with false instead.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1000)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class RequirementDialogRealizedByActivityViewGotoDefinitionCommand : ExecuteCmd<RequirementDialogRealizedByActivityViewModel>
    {
        /// <summary>
        /// In this class the service id and the operation id are passed on only by the bool Execute
        /// overload.
        /// </summary>
        protected override string ModelServiceId
            => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId
            => "QueryBrowserForGotoActivityDefinition";

        /// <param name="contextViewModel"> Of Type RequirementDialogRealizedByActivityViewModel  </param>
        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementDialogRealizedByActivityViewModel contextViewModel)
        {
            // Yields exactly one input view model, built from the row's ActivityId.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ActivityId);
        }

        /// <param name="contextViewModel"> Of Type RequirementDialogRealizedByActivityViewModel  </param>
        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogRealizedByActivityViewModel contextViewModel)
        {
            // Only the row itself is refreshed after the command runs.
            return new List<ViewModel> { contextViewModel };
        }

        /// <param name="contextViewModel"> Of Type RequirementDialogRealizedByActivityViewModel  </param>
        protected override bool GetExecuteAsync(RequirementDialogRealizedByActivityViewModel contextViewModel)
        {
            // Returns whatever the base class decides, unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <param name="contextViewModel"> Of Type RequirementDialogRealizedByActivityViewModel  </param>
        /// <param name="contextView"> Of Type ViewModel  </param>
        public override void Execute(RequirementDialogRealizedByActivityViewModel contextViewModel, object contextView)
        {
            // The last argument is fixed to false here, unlike the other overload, which forwards
            // its executeAsync flag.
            GotoDefinitionService.GoToActivityDefinition(contextViewModel, contextViewModel.ActivityId, GetViewModelsToRefresh(contextViewModel), false);
        }

        /// <param name="contextViewModel"> Of Type RequirementDialogRealizedByActivityViewModel  </param>
        /// <param name="executeAsync"></param>
        public override ViewModel Execute(RequirementDialogRealizedByActivityViewModel contextViewModel, bool executeAsync)
        {
            // Returns the view model produced by the context browser query.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ActivityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
