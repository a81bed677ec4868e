/*
 * Lets the user choose a directory for file upload from the upload dialog itself. QueryDialog
 * picks the browser operation from the entity type of the dialog's selected context and builds the
 * selection dialog. ProcessSelection adds the chosen DirectoryProduct to the directory list of
 * that context. Unlike the organization and project view commands, it makes no duplicate check,
 * applies no size limit and does not set IsSelected.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(400)]
    public class UploadFileProductsDialogSelectDirectoryCommand : SelectFromDialogAndProcessCmd<UploadFileProductsDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <summary>
        /// Gathers inputs, filters and view models to refresh from the base helpers, then runs one
        /// of two browser operations with the selected context as the subject.
        /// </summary>
        public override SelectElementDialogModel QueryDialog(UploadFileProductsDialogModel contextViewModel)
        {
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            var filters = GetFilters(contextViewModel);
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            SelectElementDialogModel dialog;
            // A Project context uses QueryBrowser; any other entity type falls through to
            // QueryOrganizationBrowserForSelectElement.
            if (contextViewModel.SelectedContext.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
                dialog = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel.SelectedContext, inputViewModels, filters, viewModelsToRefresh);
            else
                dialog = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, "QueryOrganizationBrowserForSelectElement", contextViewModel.SelectedContext, inputViewModels, filters, viewModelsToRefresh);
            // If SetupDialog throws, the dialog is disposed before the exception is rethrown, so
            // the caller never receives a dialog that was only partly set up.
            try
            {
                SetupDialog(contextViewModel, dialog);
                return dialog;
            }
            catch
            {
                OnDisposeDialog(dialog);
                throw;
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(UploadFileProductsDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // The selection is used only when it is a DirectoryProduct and the selected context is
            // an organization-or-project view; otherwise nothing changes.
            if (dialogModel.SelectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" &&
             contextViewModel.SelectedContext is UploadFileProductOrganizationOrProjectViewModel)
            {
                var model = contextViewModel.SelectedContext as UploadFileProductOrganizationOrProjectViewModel;
                UploadFileProductDirectoryModel directory = new UploadFileProductDirectoryModel();
                directory.Init(dialogModel.SelectedElement.EntityId, dialogModel.SelectedElement.OwnerEntityId);

                // The display name is read by reflection from the property named Name on the
                // element's run-time type.
                var dynProperty = dialogModel.SelectedElement.GetType().GetProperty("Name");
                directory.SetName(dynProperty.GetValue(dialogModel.SelectedElement, null).ToString());
                // The directory is added even when it is already listed, and the list size is not
                // limited here.
                model.AddDirectory(directory);
            }
            // Null is returned because the directory list is changed directly.
            return null;
        }

        /// <inheritdoc />
        public override void Execute(UploadFileProductsDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
