/*
 * Handles a directory picked from the organization browser dialog for the upload
 * organization-or-project view. ProcessSelection builds an UploadFileProductDirectoryModel from
 * the selected element and adds it to the directory list of the parent dialog's selected context.
 * That list keeps at most MAX_DIR_VALUE entries, and an entry already in it is reused rather than
 * added again. The chosen directory is then marked as selected.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(300)]
    public class UploadFileProductOrganizationOrProjectViewSelectDirectoryFromOrganizationCommand : SelectFromDialogAndProcessCmd<UploadFileProductOrganizationOrProjectViewModel, SelectOrganizationElementDialogModel>
    {
        /// <summary>
        /// With 5 entries in the list, picking a new directory removes the entry at index 0 and
        /// then adds the new one, so the count stays at 5.
        /// </summary>
        private const int MAX_DIR_VALUE = 5;
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryOrganizationBrowserForSelectElement"; }
        }

        public override IEnumerable<ViewModel> ProcessSelection(UploadFileProductOrganizationOrProjectViewModel contextViewModel, SelectOrganizationElementDialogModel dialogModel)
        {

            var parent = contextViewModel.ParentViewModel as UploadFileProductsDialogModel;
            // Only a DirectoryProduct selection is handled, and only when the parent's selected
            // context is an organization-or-project view; any other selection changes nothing.
            if (dialogModel.SelectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" && 
            parent.SelectedContext is UploadFileProductOrganizationOrProjectViewModel)
            {
                // The list that changes is the one on the parent's selected context, reached
                // through the parent, not necessarily contextViewModel itself.
                var model = parent.SelectedContext as UploadFileProductOrganizationOrProjectViewModel;
                UploadFileProductDirectoryModel directory = new UploadFileProductDirectoryModel();
                directory.Init(dialogModel.SelectedElement.EntityId, dialogModel.SelectedElement.OwnerEntityId);

                // Name is read by reflection on the selected element's run-time type.
                var dynProperty = dialogModel.SelectedElement.GetType().GetProperty("Name");
                directory.SetName(dynProperty.GetValue(dialogModel.SelectedElement, null).ToString());

                // Duplicates are detected by EntityId, so picking a directory that is already
                // listed skips the removal, the add and the caching.
                var existingDir = model.Directories.FirstOrDefault(dir => dir.EntityId == dialogModel.SelectedElement.EntityId);
                if (existingDir == null)
                {
                    if (model.Directories.Count() >= MAX_DIR_VALUE)
                    {
                        model.RemoveItemFromDirectories(model.Directories[0]);
                    }
                    model.AddDirectory(directory);
                    ViewModelCache.CacheViewModel(directory);

                }
                // The entry matched by EntityId, whether it was already present or just added, is
                // marked as selected.
                model.Directories.FirstOrDefault(dir => dir.EntityId == dialogModel.SelectedElement.EntityId).IsSelected = true;

            }
            // Null is returned in place of a list of view models, because all changes are made
            // directly on the model.
            return null;
        }

        /// <inheritdoc />
        public override void Execute(UploadFileProductOrganizationOrProjectViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
