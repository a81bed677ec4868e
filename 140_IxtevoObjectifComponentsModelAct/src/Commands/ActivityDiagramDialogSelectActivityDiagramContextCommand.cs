/*
 * Lets the user pick a context element for an activity diagram from a browser dialog and writes
 * that choice back onto the diagram's dialog model. The members supply what the
 * SelectFromDialogAndProcessCmd base needs: the browser service and QueryBrowser operation ids,
 * the input model and filters for that query, setup of the opened dialog, and handling of the
 * selection once it is confirmed.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    /// <summary>
    /// AccessKind.None sets no required access right for running this command.
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ActivityDiagramDialogSelectActivityDiagramContextCommand: SelectFromDialogAndProcessCmd<ActivityDiagramDialogModel, SelectElementDialogModel>
    {
        //custom code start
        protected override string ModelServiceId =>
          "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId =>
          "QueryBrowser";

        protected override void SetupDialog(ActivityDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
          // The browser is expanded only when a preloaded entity id exists; otherwise the
          // expansion call is skipped.
          if (dialogModel.PreloadedEntityId != null)
          {
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
          }
        }

        protected override ViewModel GetInputViewModel(ActivityDiagramDialogModel contextViewModel)
        {
          // Fresh query model with LoadPreloadedEntityChildren set, passed to the browser query as
          // its input.
          var inputViewModel = new QueryBrowserInfoModel();
          inputViewModel.InitNew(null);
          inputViewModel.LoadPreloadedEntityChildren = true;
          return inputViewModel;
        }

        public override IEnumerable<ViewModel> ProcessSelection(ActivityDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
          // A selected element sets both the context id and name. With no selection both are
          // cleared, so confirming with nothing selected removes an existing context.
          if (dialogModel.SelectedElement != null)
          {
            // An invalid selection returns early and leaves the current context unchanged. Every
            // path returns null, so no view models are handed back to the base.
            if (!dialogModel.SelectionIsValid)
            {
              return null;
            }
            contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
            contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
          }
          else
          {
            contextViewModel.DiagramContextId = null;
            contextViewModel.DiagramContextName = null;
          }
          return null;
        }

        public override void Execute(ActivityDiagramDialogModel contextViewModel, object contextView)
        {
          base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<Filter> GetFilters(ActivityDiagramDialogModel contextViewModel)
        {
          var filters = new List<Filter>();
          // The null-conditional chain passes a null id when the context model or its entity id is
          // missing. The filter is scoped to the IElement entity type.
          filters.AddElementHasIdFilter(contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
          return filters;
        }
        //custom code end
    }
}
