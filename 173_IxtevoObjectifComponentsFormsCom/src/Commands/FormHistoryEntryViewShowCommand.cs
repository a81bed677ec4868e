/*
 * Opens a read-only copy of the form dialog that owns a history entry. QueryViewModelToProceed
 * asks FormDialogService's QueryDialog operation for the dialog of the top-most form's entity,
 * marks the result read-only and links it weakly back to the entry. ShowView shows the result as a
 * floating document pane or as a dialog and removes it from the view model factory afterwards.
 * CanExecute also requires the session to create revisions, and failures are reported to
 * ErrorProvider.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Represents a command, opening the "Show change" entries dialog, in order to show selected entries.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(100)]
    [IsSessionContextIndependent]
    public class FormHistoryEntryViewShowCommand : ViewModelCommand<FormHistoryEntryViewModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="contextView">The view that the command is operating on.</param>
        public override void Execute(FormHistoryEntryViewModel contextViewModel, object contextView)
        {
            try
            {
                ViewModel viewModelToShow = this.QueryViewModelToProceed(contextViewModel);
                ShowView(viewModelToShow);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }

        /// <summary>
        /// Returns null when the top-most view model is not a FormDialogModel or when the query
        /// does not return an IFormDialogModel.
        /// </summary>
        public ViewModel QueryViewModelToProceed(FormHistoryEntryViewModel contextViewModel)
        {
            FormDialogModel formDialogModel = contextViewModel.TopMostViewModel as FormDialogModel;
            if (formDialogModel == null)
            {
                return null;
            }

            // The context carries the form's entity id, taken from the dialog, rather than
            // anything from the history entry itself.
            EntityContextViewModel context = new EntityContextViewModel();
            context.Init(formDialogModel.FormEntityId, null);
            // An empty list is passed in the position where the history query command passes the
            // view models to refresh.
            ViewModel viewModelToShow = ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDialogService", "QueryDialog", contextViewModel,
                context, new List<ViewModel>());

            IFormDialogModel dialogModel = viewModelToShow as IFormDialogModel;
            if (dialogModel == null)
            {
                return null;
            }
            // A WeakReference lets the opened dialog reach the history entry without keeping it
            // from being garbage collected.
            dialogModel.OwnerViewModel = new WeakReference(contextViewModel);
            dialogModel.IsReadOnly = true;
            return viewModelToShow;
        }

        private void ShowView(ViewModel viewModelToShow)
        {
            try
            {
                // IsDocumentPane selects a floating document pane; otherwise the dialog view is
                // used.
                if (((IFormDialogModel)viewModelToShow).IsDocumentPane)
                {
                    WpfViewService.PaneService.OpenFloatingPane(viewModelToShow, false, FormLayoutContainerKind.DocumentPane);
                }
                else
                {
                    ViewModelService.ViewService.ShowDialog(viewModelToShow);
                }
            }
            finally
            {
                // The removal runs in finally, right after the open call returns and also after a
                // failure.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            }
        }

        public override bool CanExecute(FormHistoryEntryViewModel contextViewModel)
        {
            // The base check must also pass, and the session info is cast to ObjectifSessionInfo
            // to read CreateRevisions.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
