/*
 * Opens a query filter dialog for a Form entity and shows it. Execute asks QueryDialog for a
 * dialog model and then hands it to ShowFormDialog, which shows it either as a floating pane or as
 * a modal dialog. QueryDialog picks a query grid in one of two ways: it uses the context itself
 * when that is a grid, or else the first open pane whose form id matches. The grid's filter is
 * passed to the FormDialogService operation, and the grid is stored on the returned model.
 * IsVisible hides the command when there is no entity id, and it checks the cached QueryInstance
 * stereotype for a form command matching this form.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Form")]
    [CommandPosition(1000)]
    [IsSessionContextIndependent]
    public class FormCommandsOpenQueryCommand : GenericViewModelCommand, IGenericConfigurableCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // QueryDialog returns null when the service gives back no FormDialogModel, and in that
            // case nothing is shown.
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel != null)
            {
                ShowFormDialog(dialogModel);
            }
        }

        public FormDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // The same form id is used to match open grids and to initialise the entity context
            // passed to the service.
            var formEntityId = DevianceContextEntityId;
            QueryGridViewModel gridViewModel = null;

            if (contextViewModel is QueryGridViewModel context)
            {
                gridViewModel = context;
            }
            else
            {
                 // Grids with a null QueryFormId are skipped, and versions are ignored when ids
                 // are compared. If no pane matches, gridViewModel stays null.
                 gridViewModel = WpfViewService.PaneService.GetPaneViewModels(
                    v => v is QueryGridViewModel)
                    .Cast<QueryGridViewModel>()
                    .Where(grid => grid.QueryFormId != null && grid.QueryFormId.EqualsIgnoreVersion(formEntityId)).FirstOrDefault();
            }

            // These empty defaults mean the service receives empty collections, not nulls, when no
            // grid was found.
            IEnumerable<Filter> filter = new List<Filter>();
            var ctx = new List<ViewModel>();
            if (gridViewModel != null)
            {
                ctx.Add(gridViewModel);
                filter = gridViewModel.Filter;
            }

            var entityContextViewModel = new EntityContextViewModel();
            entityContextViewModel.Init(formEntityId);

            // The call passes the entity context, then the form id, the grid context (possibly
            // empty), the grid's filter and an empty list.
            var dialogModel = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService",
                "QueryDialogForQueryInstance",
                entityContextViewModel,
                formEntityId,
                ctx,
                filter,
                new List<ViewModel>()) as FormDialogModel;
            // The as cast yields null for a missing result or for any other result type.
            if (dialogModel == null) return null;

            // This may be null. FormDialogRunQueryCommand runs the query in this grid's context
            // when it is set, and otherwise in a fresh entity context.
            dialogModel.FilteredQueryInstance = gridViewModel;
            return dialogModel;
        }

        private void ShowFormDialog(FormDialogModel dialogModel)
        {
            try
            {
                // Document-pane dialogs open as a non-modal floating pane with the DocumentPane
                // layout kind, and all others open through ShowDialog.
                if (dialogModel.IsDocumentPane)
                {
                    WpfViewService.PaneService.OpenFloatingPane(
                        dialogModel,
                        false,
                        "Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.FormLayoutContainerKind#DocumentPane");
                }
                else
                {
                    ViewModelService.ViewService.ShowDialog(dialogModel, null);
                }
            }
            finally
            {
                // Because this sits in finally, the dialog model is removed from the factory even
                // when opening the pane or dialog throws.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Without a context entity id there is no form to match, so the command is hidden.
            if (DevianceContextEntityId == null)
            {
                return false;
            }

            CachedStereoTypeViewModel stereotype = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(
                "QueryInstance") as CachedStereoTypeViewModel;

            // A missing stereotype in the cache leaves the command visible. Otherwise it is shown
            // only if a cached form command's id equals this form's id, ignoring version.
            return stereotype == null || stereotype.CachedFormCommands.Any(
                       cmd => cmd.EntityId != null && cmd.EntityId.EqualsIgnoreVersion(DevianceContextEntityId));
        }
    }
}
