/*
 * Implements "go to definition" for an activity port tree node. It passes the node's ElementId and
 * the browser service's "QueryBrowserForGotoDefinition" operation to GotoDefinitionService. The
 * view-level Execute performs the full navigation, while the overload with executeAsync returns
 * the context browser view model instead. Both overloads take their refresh list from the base
 * helper, and GetInputViewModels builds its single input from the same ElementId.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implements GotoDefinitionCommand for ActivityPortTreeViewModel.
    /// </summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityPortTreeViewGoToDefinitionCommand : ExecuteCmd<ActivityPortTreeViewModel>
    {
        #region  Overridden properties

        ///<inheritdoc/>
        protected override String ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        ///<inheritdoc/>
        protected override String OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }

        /// <inheritdoc/>
        protected override IEnumerable<ViewModel> GetInputViewModels(ActivityPortTreeViewModel contextViewModel)
        {
            // Yields exactly one input view model, which is built only when the sequence is
            // enumerated.
            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ElementId);
        }

    #endregion

        ///<inheritdoc/>
        public override void Execute(ActivityPortTreeViewModel contextViewModel, Object contextView)
        {
            // Uses the base command's async choice, whereas the overload below uses the caller's
            // executeAsync.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ElementId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel));
        }

        ///<inheritdoc/>
        public override ViewModel Execute(ActivityPortTreeViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, contextViewModel.ElementId,
                ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }
}
