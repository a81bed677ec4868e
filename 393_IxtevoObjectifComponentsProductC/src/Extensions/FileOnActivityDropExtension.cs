/*
 * Handles files and folders dropped onto an Activity entity. DropOn shows an import dialog whose
 * embedded target-selection dialog is prepared from stored settings by the setting service and
 * restricted by a directory product filter. If ShowDialog returns true, the files are uploaded to
 * the selected target on a background task. The upload's post-upload action asks the activity drop
 * service to add activity ports for the processed files. A second background task stores the
 * chosen target back as a setting. DropOn does not wait for either task, and in both outcomes it
 * empties the caller's remaining file list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
    /// <summary>
    /// For each file or folder dropped there will be a ActivityPort created,
    /// and the FileProductVersion or DirectoryProductVersion created.
    /// The the new data is uploaded beginning with the FileProductVersion and
    /// continuing with the ActivityPort.
    /// </summary>
    public class FileOnActivityDropExtension : FileDropExtension<ViewModel>
    {
        /// <summary>
        /// Service and operation identifiers passed to ViewModelService.ExecuteOperation. The
        /// setting service ones read and store the target selection; the activity drop service ones
        /// check for and add activity ports.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectActivityPortTargetWithSettings";
        private const string UpdateSettingsOperationId = "UpdateSelectTargetSettings";
        private const string ActivityDropService = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
        private const string AddActivityPortsOperationId = "AddActivityPorts";
        private const string CheckCanAddActivityPortsOperationId = "CheckCanAddActivityPorts";

        public override int Priority { get { return 1; }}
        /// <summary>
        /// True, so the extension also serves activities outside the current session context;
        /// DropOn runs an extra check for those.
        /// </summary>
        public override bool IsSessionContextIndependent { get { return true; }}

        public override bool CanDropOn(ViewModel targetViewModel)
        {
            // The null-conditional chain makes a null target or null EntityId compare as null, so
            // the result is false rather than an exception.
            return targetViewModel?.EntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
        }

        public override void DropOn(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType)
        {
            try
            {
                // For an activity outside the current session context, CheckCanAddActivityPorts
                // runs first with the target as both context and argument. If it throws, the outer
                // catch reports the error and no dialog is shown.
                if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetViewModel.EntityId))
                {
                    ViewModelService.ExecuteOperation(
                        ActivityDropService,
                        CheckCanAddActivityPortsOperationId,
                        targetViewModel,
                        targetViewModel);
                }

                // Copies the list so the background upload keeps its own snapshot after
                // remainingDragFiles is cleared below.
                List<string> dragFiles = remainingDragFiles.ToList();
                var fileProductNames = UploadService.GetFileProductNames(dragFiles);
                var importDialog = UploadService.CreateImportFileProductsDialogView(targetViewModel, fileProductNames);
                // The target dialog must be attached before the import dialog is shown, because
                // SelectedTargetId is read from it afterwards.
                importDialog.SelectActivityPortTargetDialog = InitSelectActivityPortTargetDialogModel (targetViewModel, importDialog);
                var didShowImportDialog = ViewModelService.ViewService.ShowDialog(importDialog);
                // When ShowDialog returns false, nothing is uploaded and the dropped files are
                // discarded.
                if (!didShowImportDialog)
                {
                    remainingDragFiles.Clear();
                    return;
                }

                // A plain element view model initialized with the chosen target id serves as the
                // upload destination.
                var sevm = new SimpleElementViewModel();
                sevm.Init(importDialog.SelectActivityPortTargetDialog.SelectedTargetId);

                var processedFiles = new List<ViewModel>();

                // Runs without being awaited. Exceptions inside it cannot reach the outer catch,
                // so they are caught here and reported as a localized message through
                // OutputProvider.
                Task.Factory.StartNew(
                    () =>
                    {
                        try
                        {
                            // Called by the upload with the processed file view models and the
                            // upload's conversation data. It sends the target dialog model first,
                            // followed by those files, to AddActivityPorts on the activity,
                            // passing the same conversation data along.
                            Action<IEnumerable<ViewModel>, ConversationData> callAddActivityPortsAction =
                                (processedFileViewModels, updloadConversation) =>
                                {
                                    var vms = new List<ViewModel>();
                                    vms.Add(importDialog.SelectActivityPortTargetDialog);
                                    vms.AddRange(processedFileViewModels);
                                    ViewModelService.ExecuteOperation(
                                        ActivityDropService,
                                        AddActivityPortsOperationId,
                                        targetViewModel,
                                        vms,
                                        conversationData:updloadConversation);
                                };

                            // Uploads recursively, keeping empty directories.
                            // createNewRootDirectory is true when any dropped path is an existing
                            // directory: dropping a.txt and folder X gives true, while dropping
                            // a.txt and b.txt gives false.
                            UploadService.UploadFromFileSystem(
                                sevm,
                                new List<string>(dragFiles),
                                recursive: true,
                                emptyDirectories: true,
                                createNewRootDirectory: dragFiles.Any(Directory.Exists),
                                queryProcessedFiles: true,
                                processedFiles: processedFiles,
                                importDialog: importDialog,
                                postUploadAction: callAddActivityPortsAction);
                        }
                        catch (Exception e)
                        {
                            OutputProvider.Instance.AddMessage(MessageType.Error,
                                                               LocalizationService.BuildMessage("UploadService_UploadFromFileSystem_Failure",
                                                                                                e.Message));
                        }
                    });

                // Cleared while the upload may still be running, so the caller sees no remaining
                // files; the upload works on its copies.
                remainingDragFiles.Clear();

                // The setting update runs on its own background task, independent of the upload's
                // success.
                Task.Factory.StartNew(() =>
                                      {
                                          try
                                          {
                                              UpdateSettings(importDialog.SelectActivityPortTargetDialog);
                                          }
                                          catch (Exception e3)
                                          {
                                          }
                                      });
            }
            catch (Exception e)
            {
                // Exceptions raised synchronously in DropOn, such as from the check, dialog
                // building or ShowDialog, are reported through ErrorProvider instead of
                // propagating.
                ErrorProvider.Instance.AddError(e);
            }
        }


        /// <summary>
        /// Asks the setting service for the target-selection dialog model under a wait cursor, then
        /// attaches the directory product filter. The cursor is reset in finally even if the
        /// operation or the cast fails.
        /// </summary>
        private SelectActivityPortTargetDialogModel InitSelectActivityPortTargetDialogModel(ViewModel dragDropTargetViewModel, ImportFileProductsDialogViewModel importDialog)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                // A new settings view model with a fixed Name, the same on every drop, is the
                // argument of the query operation.
                var contextViewModel = new SelectTargetSettingViewModel();
                contextViewModel.InitNew();
                contextViewModel.Name = "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions.FileProductDropExtension";

                // The cast throws if the operation returns any other type.
                var result = (SelectActivityPortTargetDialogModel)ViewModelService.ExecuteOperation(
                    SettingServiceId,
                    QuerySelectTargetOperationId,
                    dragDropTargetViewModel,
                    contextViewModel);
                result.SelectTargetFilter = GetDirectoryProductFilter(importDialog);
                return result;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }


        /// <summary>
        /// Returns two filters for the target picker: a root filter over all IElement collections,
        /// followed by a parent filter over Packages.
        /// </summary>
        private static List<Filter> GetDirectoryProductFilter(ImportFileProductsDialogViewModel importDialog)
        {
            // Parent filter keeps packages where some element in the hierarchy has the
            // DirectoryProduct stereotype.
            var parentFilter = new Filter
                               {
                                   ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                                   CollectionName = "Packages",
                                   Condition = new PredicateCondition
                                               {
                                                   PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                                                   Param = "DirectoryProduct"
                                               }
                               };

            // Each added sub-condition is joined to the one before it by its
            // CombinationOperatorToPreviousCondition. The resulting sequence is IPackage OR
            // DirectoryProduct OR Pattern AND IsElementInPatternHierarchy; the first sub-condition
            // has no operator.
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                });
            combinedCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            combinedCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", 
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            // Joined with AND, this ties matches to the pattern hierarchy of the import dialog's
            // owner entity; Negate false keeps the predicate as written.
            combinedCondition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsElementInPatternHierarchy",
                    Param = importDialog.OwnerEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                    Negate = false
                });

            var rootFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition
            };
            return new List<Filter> { rootFilter, parentFilter };
        }

        /// <summary>
        /// Stores the selected target through UpdateSelectTargetSettings.
        /// </summary>
        private void UpdateSettings(SelectActivityPortTargetDialogModel contextViewModel)
        {
            // Returns without storing anything when there is no dialog model or no target was
            // selected.
            if (contextViewModel == null || contextViewModel.SelectedTargetId == null)
            {
                return;
            }
            ViewModelService.ExecuteOperation(
                SettingServiceId,
                UpdateSettingsOperationId,
                contextViewModel,
                new[] { contextViewModel },
                Enumerable.Empty<ViewModel>(),
                true);
        }
    }
}
