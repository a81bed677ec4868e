/*
 * Handles a directory picked from the project browser dialog for the upload
 * organization-or-project view. ProcessSelection turns a selected DirectoryProduct into an
 * UploadFileProductDirectoryModel on the directory list of the parent dialog's selected context.
 * That list is capped at MAX_DIR_VALUE entries, and an entry that is already listed is reused. It
 * differs from the organization variant only in its operation and dialog model type.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Reflection;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(400)]
    public class UploadFileProductOrganizationOrProjectViewSelectDirectoryFromProjectCommand : SelectFromDialogAndProcessCmd<UploadFileProductOrganizationOrProjectViewModel, SelectElementDialogModel>
    {
        /// <summary>
        /// The cap is checked before adding: at 5 or more entries one entry, the first, is removed,
        /// so a list of 5 stays at 5 after a new pick.
        /// </summary>
        private const int MAX_DIR_VALUE = 5;
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(UploadFileProductOrganizationOrProjectViewModel contextViewModel, SelectElementDialogModel dialogModel)
        {

            var parent = contextViewModel.ParentViewModel as UploadFileProductsDialogModel;
            // Any other entity type, or a selected context that is not an organization-or-project
            // view, leaves every list unchanged.
            if (dialogModel.SelectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" && 
            parent.SelectedContext is UploadFileProductOrganizationOrProjectViewModel)
            {
                // The model changed is the parent's selected context, which may be a different
                // object from contextViewModel.
                var model = parent.SelectedContext as UploadFileProductOrganizationOrProjectViewModel;
                UploadFileProductDirectoryModel directory = new UploadFileProductDirectoryModel();
                directory.Init(dialogModel.SelectedElement.EntityId, dialogModel.SelectedElement.OwnerEntityId);

                // Name is fetched by reflection from the element's run-time type.
                var dynProperty = dialogModel.SelectedElement.GetType().GetProperty("Name");
                directory.SetName(dynProperty.GetValue(dialogModel.SelectedElement, null).ToString());

                // Entries are matched on EntityId, so re-picking a listed directory only marks it
                // as selected again.
                var existingDir = model.Directories.FirstOrDefault(dir => dir.EntityId == dialogModel.SelectedElement.EntityId);
                if (existingDir == null)
                {
                    if (model.Directories.Count() >= MAX_DIR_VALUE)
                    {
                        model.RemoveItemFromDirectories(model.Directories[0]);
                    }
                    model.AddDirectory(directory);
                    // Only newly added directory models are cached.
                    ViewModelCache.CacheViewModel(directory);

                }
                // Whether the entry was already there or was just added, the one with the picked
                // EntityId is marked as selected.
                model.Directories.FirstOrDefault(dir => dir.EntityId == dialogModel.SelectedElement.EntityId).IsSelected = true;

            }
            return null;
        }

        /// <inheritdoc />
        public override void Execute(UploadFileProductOrganizationOrProjectViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
