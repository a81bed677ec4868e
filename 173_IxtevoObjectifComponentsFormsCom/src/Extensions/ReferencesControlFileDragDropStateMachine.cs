/*
 * Handles files dragged from the file system onto a references control and turns them into file
 * products on that control's relationship property. The drop checks accept only copy drops of
 * existing files or directories, and only on a target that resolves to a relationship property
 * with a file product entity as context. Dragging view models into or out of the control is always
 * refused. On drop, the paths are filtered, an import dialog picks the parent, and the upload runs
 * on a background task. When it finishes, the processed items are added to the property on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Extensions
{
    public class ReferencesControlFileDragDropStateMachine : ExtendableDragDropStateMachine
    {
        /// <summary>
        /// Runs UploadService.Init once, before any instance or static member of this type is first
        /// used, so the service is ready before any drop is checked or uploaded.
        /// </summary>
        static ReferencesControlFileDragDropStateMachine()
        {
            UploadService.Init();
        }

        /// <summary>
        /// The import dialog's chosen target must have exactly this entity type name, otherwise
        /// nothing is uploaded.
        /// </summary>
        private const string DirectoryProductEntityTypeName =
            "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct";

        /// <summary>
        /// The control is never a drag source, so none of its view models can be dragged away.
        /// </summary>
        public override bool IsDraggable(ViewModel dragViewModel)
        {
            return false;
        }

        public override bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            // this should always be false, because we only accept files
            return false;
        }

        public override bool AreDraggable(IEnumerable<ViewModel> dragViewModels)
        {
            return false;
        }

        public override bool AreDroppable(IEnumerable<ViewModel> dragViewModels, ViewModel targetViewModel, SemanticModifierKeys semanticModifierKeys)
        {
            // this should always be false, because we only accept files
            return false;
        }

        /// <summary>
        /// Check for several paths at once: an empty drop is rejected outright, and the target must
        /// resolve to a file product relationship property before any path is looked at.
        /// </summary>
        protected override bool IsFileAllowDropOn(ViewModel targetViewModel, string[] files, DragDropType dropType)
        {
            if (dropType != DragDropType.Copy)
                return false;
            if (files.Length == 0)
                return false;

            if (!TryGetTargetRelationshipProperty(targetViewModel, out var _))
                return false;

            // Every dropped path must be an existing file or directory. A single missing one rejects the whole
            // drop.
            var result = !files.Any(file => !FileExists(file) && !Directory.Exists(file));

            return result;
        }

        /// <summary>
        /// Check for a single path: it passes if it exists either as a file or as a directory.
        /// </summary>
        protected override bool IsFileAllowDropOn(ViewModel targetViewModel, string file, DragDropType dropType)
        {
            if (dropType != DragDropType.Copy)
                return false;
            
            if (!TryGetTargetRelationshipProperty(targetViewModel, out var _))
                return false;

            var result = FileExists(file) || Directory.Exists(file);
            return result;
        }

        /// <summary>
        /// Dropping above or below items is never offered, so files can only land on the target
        /// itself.
        /// </summary>
        protected override bool IsFileAllowDropAboveOrBelow(ViewModel targetViewModel, string file,
            DragDropType dropType)
        {
            return false;
        }

        /// <summary>
        /// When the target does not resolve to a relationship property, nothing is uploaded, but
        /// the drop is still reported as handled.
        /// </summary>
        public override HandlerResponse DropOn(ViewDropEventParams eventParams)
        {
            if (TryGetTargetRelationshipProperty(eventParams.TargetViewModel, out var relationshipProperty))
            {
                var validRemainingDragFiles = GetValidRemainingDragFiles(eventParams);
                UploadFiles(relationshipProperty, validRemainingDragFiles, eventParams.Position);
            }

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Any failed precondition, a cancelled dialog or a non-directory target returns silently
        /// with nothing uploaded.
        /// </summary>
        private void UploadFiles(QueryRelationshipPropertyViewModel relationshipProperty,
            List<string> validRemainingDragFiles, SemanticPoint position)
        {
            var topMostViewModel = relationshipProperty.TopMostViewModel;
            // The form dialog supplies the select-target dialog, and its owner's Target is the
            // context for the import dialog.
            if (!(topMostViewModel is FormDialogModel formDialogModel))
        {
            return;
        }

            if (!(formDialogModel.OwnerViewModel.Target is ViewModel targetViewModel))
        {
            return;
        }

            var dragFiles = validRemainingDragFiles.ToList();

            var fileNames = UploadService.GetFileProductNames(dragFiles);
            var importDialog = UploadService.CreateImportFileProductsDialogView(targetViewModel, fileNames, isImportOfDirectory: false);
            importDialog.SelectTargetAndStereoTypeDialog =
                relationshipProperty.QuerySelectDialogForFileProductDrop(formDialogModel);

            if (!ViewModelService.ViewService.ShowDialog(importDialog, position))
            {
                return;
            }

            if (importDialog.TargetId.EntityTypeId != DirectoryProductEntityTypeName)
            {
                return;
            }

            // The chosen target id is wrapped in a new element view model that serves as the
            // upload target.
            ViewModel createFileProductsTargetViewModel = new SimpleElementViewModel();
            createFileProductsTargetViewModel.Init(importDialog.TargetId);
            var processedFiles = new List<ViewModel>();
            // The upload runs off the UI thread; processedFiles is handed to it to collect the
            // created items and is read only after the task ends.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // createNewRootDirectory is true as soon as any dropped path is a directory;
                    // for example, one file plus one folder gives true.
                    UploadService.UploadFromFileSystem(createFileProductsTargetViewModel, new List<string>(dragFiles), recursive: false,
                        emptyDirectories: false, createNewRootDirectory: dragFiles.Any(Directory.Exists), queryProcessedFiles: true,
                        processedFiles: processedFiles, importDialog: importDialog);
                }
                catch (Exception e)
                {
                    // The exception is caught here, so the continuation still runs and adds
                    // whatever was collected before the failure.
                    OutputProvider.Instance.AddMessage(MessageType.Error,
                        LocalizationService.BuildMessage("UploadService_UploadFromFileSystem_Failure", e.Message));
                }
            }).ContinueWith(p =>
            {
                // The continuation runs on a pool thread, so the view model is only touched
                // through the view service dispatcher.
                ViewModelService.ViewService.Dispatch(() =>
                {
                    relationshipProperty.AddItems(formDialogModel, processedFiles.ToList());
                });
            });
        }

        /// <summary>
        /// Keeps a path that exists as a file or directory and whose immediate parent folder, after
        /// NormalizePath, differs from the system temp folder. With temp at C:\Temp, C:\Temp\a.txt
        /// is skipped but C:\Temp\sub\a.txt is kept.
        /// </summary>
        private List<string> GetValidRemainingDragFiles(ViewDropEventParams eventParams)
        {
            var validFiles = new List<string>();
            var dragFiles = eventParams.DragFiles.ToList();
            var notImportableDirectory = NormalizePath(Path.GetTempPath());
            foreach (var dragFile in dragFiles)
            {
                var file = new FileInfo(dragFile);
                var directory = new DirectoryInfo(dragFile);

                if(!file.Exists && !directory.Exists)
                    continue;
                // For a directory path, FileInfo.Directory is the folder containing it, so a
                // folder lying directly in temp is skipped too.
                var directoryPath = NormalizePath(file.Directory?.FullName);

                if (directoryPath == notImportableDirectory)
                    continue;
                
                validFiles.Add(dragFile);
            }

            return validFiles;
        }

        /// <summary>
        /// Two target kinds are accepted: the references control, which exposes its property, and a
        /// relationship item, whose parent is the property. Any other target, or a property without
        /// a file product context, gives false.
        /// </summary>
        private static bool TryGetTargetRelationshipProperty(ViewModel targetViewModel,
            out QueryRelationshipPropertyViewModel relationshipProperty)
        {
            relationshipProperty = null;
            
            switch (targetViewModel)
            {
                case FormControlReferencesViewModel formControlReferencesViewModel:

                    if (formControlReferencesViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var property))
                    {
                        relationshipProperty = property;
                    }

                    break;

                case QueryRelationshipTargetViewModel relationshipTargetViewModel:
                    var parentViewModel = relationshipTargetViewModel.ParentViewModel;
                    if (parentViewModel is QueryRelationshipPropertyViewModel propertyViewModel)
                    {
                        relationshipProperty = propertyViewModel;
                    }

                    break;
            }

            if (relationshipProperty == null)
            {
                return false;
            }

            if (!relationshipProperty.HasFileProductEntityAsContext())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Invalid or overlong paths make FileInfo throw; these count as missing instead of
        /// breaking the drop check.
        /// </summary>
        private static bool FileExists(string fileName)
        {
            try
            {
                return new FileInfo(fileName).Exists;
            }
            catch
            {
                return false;
            }
        }
    }
}
