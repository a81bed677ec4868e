/*
 * Defines UI commands that check file and directory products in and out, and two commands that
 * edit an Excel import dialog model. Each check-in and undo command passes DevianceContextEntityId
 * to CheckOutService and turns any exception into a localized error line on OutputProvider. Each
 * BeginExecute runs Execute on a background task: it sets IsWorking before the task starts and
 * clears it in a continuation. Directory check-out shows a dialog, then starts a product
 * conversation, saves settings, optionally sets a working folder path and downloads, and finally
 * commits or rolls back. The Excel commands open child dialogs and write the user's choices back
 * onto the dialog model.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using ProductViewServices = Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using ProductViewDatas = Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Interfaces;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    // --------------------------------------------------------
    #region << FileProduct.UndoCheckOut >>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandPosition(1300)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FileProductCommandsUndoCheckOutCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        #region << GenericViewModelCommand >>

        /// <summary>
        /// Any exception from the service is caught here and shown as a localized error message. So
        /// a fault seen by BeginExecute can only come from outside this try, such as the error
        /// reporting itself.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                ProductViewServices.CheckOutService.UndoCheckOutFile(this.DevianceContextEntityId);
            }
            catch (Exception exc)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("CheckOutService_UndoCheckOutFile_Failure", exc.Message));
            }
        }

        /// <summary>
        /// A view model that does not implement ICheckOutFileProductView leaves the command
        /// enabled. Otherwise the file must be locked, and the lock must belong to the current user
        /// or the user must be an admin for the file. Example: a file locked by another user, with
        /// a non-admin current user, gives true &amp;&amp; (false || false), which is false.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            var checkOutViewModel = contextViewModel as ICheckOutFileProductView;

            return
                checkOutViewModel == null ||
                (checkOutViewModel.IsLocked && (checkOutViewModel.IsLockedByCurrentUser || checkOutViewModel.CurrentUserIsAdminForFile));
        }

        #endregion

        #region << IAsyncViewModelCommand >>

        /// <summary>
        /// IsWorking is raised before the task starts, so the busy state covers the whole run. The
        /// continuation runs after the task ends, whether it faulted or not.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = System.Threading.Tasks.Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            task.ContinueWith(_ =>
            {
                // A faulted task holds an AggregateException. Each inner exception is passed to
                // ErrorProvider on its own, so none of them is hidden behind the wrapper.
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var e in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }
                // This runs after a fault as well, so the command never stays marked as working
                // once the task has ended.
                this.IsWorking = false;
            });
        }

        #endregion
    }

    #endregion

    // --------------------------------------------------------
    #region << FileProduct.CheckInFile >>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandPosition(1400)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FileProductCommandsCheckInCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        #region << GenericViewModelCommand >>

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                ProductViewServices.CheckOutService.CheckInFile(this.DevianceContextEntityId);
            }
            catch (Exception exc)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("CheckOutService_CheckInFile_Failure", exc.Message));
            }
        }

        /// <summary>
        /// Check-in is stricter than undo: an admin who does not hold the lock cannot check in.
        /// When the view model does not expose check-out state, the base rule decides.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            var checkOutViewModel = contextViewModel as ICheckOutFileProductView;

            if (checkOutViewModel != null)
            {
                return checkOutViewModel.IsLockedByCurrentUser;
            }

            return base.CanExecute(contextViewModel);
        }

        #endregion

        #region << IAsyncViewModelCommand >>

        /// <summary>
        /// Uses the same background pattern as the other commands: IsWorking is set before the task
        /// starts, task faults go to ErrorProvider, and IsWorking is cleared when the task
        /// completes.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = System.Threading.Tasks.Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            task.ContinueWith(_ =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var e in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }
                this.IsWorking = false;
            });
        }

        #endregion
    }

    #endregion
    
    // --------------------------------------------------------
    #region << DirectoryProduct.CheckOut >>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [CommandPosition(1000)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DirectoryProductCommandsCheckOutCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        #region << GenericViewModelCommand >>

        /// <summary>
        /// Service and operation identifiers passed to ViewModelService.ExecuteOperation when the
        /// working folder path is set.
        /// </summary>
        private const string WorkingFolderServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.WorkingFolderService";
        private const string SetWorkingFolderPathOperationId = "SetWorkingFolderPath";
        private const string ProductSettingsServiceId = "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductSettingsService";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog view model is transient. It is removed from the factory at the end of
            // this method, whether the dialog was confirmed or not.
            var parameterViewModel = ViewModelService.QueryViewModel<GetDirectoryProductDialogViewModel>(DevianceContextEntityId);

            // Both flags are set before the dialog opens. The working-folder branch below reads
            // MakeAsNewWorkingFolderPath again after the dialog closes.
            parameterViewModel.IsCheckOutDialog = true;
            parameterViewModel.MakeAsNewWorkingFolderPath = true;

            var showDialogResult = ViewModelService.ViewService.ShowDialog(parameterViewModel, contextView);

            // Only a result equal to true goes on. Any other result skips straight to removing the
            // dialog model.
            if (showDialogResult == true)
            {
                // Declared outside the try so that the catch can roll back a conversation that has
                // already started.
                ConversationData conversationData = null;
                try
                {
                    conversationData = ProductViewServices.ProductConversationService.StartProductConversation();

                    // A null conversation is treated as a failure. The exception thrown here is
                    // caught below, and no rollback is attempted because there is nothing to roll
                    // back.
                    if (conversationData == null)
                    {
                        throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));
                    }

                    // The operation receives, in order: the dialog model, each recently used path
                    // setting, and then the download settings built below.
                    var inputs = new List<ViewModel>() { parameterViewModel };
                    inputs.AddRange(parameterViewModel.RecentlyUsedPathSettings);
                    var downloadSettings = new DirectoryProductDownloadSettingsViewModel();

                    // The download settings are initialised with the context view model's EntityId
                    // and copy the dialog's working-folder, recursive check-out and recursive
                    // download choices.
                    downloadSettings.InitNew(contextViewModel.EntityId);
                    downloadSettings.UseWorkingFolders = parameterViewModel.UseWorkingFolders;
                    downloadSettings.RecursiveCheckOut = parameterViewModel.Recursive;
                    downloadSettings.RecursiveDownload = parameterViewModel.RecursiveDownload;
                    
                    inputs.Add(downloadSettings);

                    // The settings are saved before any download starts. This call, unlike the
                    // working-folder call below, is not given the conversation data.
                    ViewModelService.ExecuteOperation(ProductSettingsServiceId, "SaveDirectoryProductDownloadAndRecentlyUsedPathSettings",
                        contextViewModel, inputs, Enumerable.Empty<ViewModel>(), true);

                    // Force RPSome to be downloaded via this path
                    if (!parameterViewModel.UseWorkingFolders && parameterViewModel.MakeAsNewWorkingFolderPath)
                    {
                        // Runs only when working folders are off and the make-as-new flag is still
                        // set. It sets the chosen local path as the working folder, recursively
                        // and including the parent directory, inside the same conversation.
                        var setWorkingFolderPath = new QuerySetWorkingFolderPathViewModel();
                        setWorkingFolderPath.InitNew(DevianceContextEntityId);

                        setWorkingFolderPath.FilePath = parameterViewModel.LocalPath;
                        setWorkingFolderPath.Recursive = true;
                        setWorkingFolderPath.IncludeParentDirectory = true;

                        ViewModelService.ExecuteOperation(WorkingFolderServiceId, SetWorkingFolderPathOperationId,
                            contextViewModel, setWorkingFolderPath, Enumerable.Empty<ViewModel>(), false, conversationData);
                    }

                    // The conversation is committed only when DownloadDirectory returns true. When
                    // it returns false, no commit is made here. The literal true sits between the
                    // empty-directories and use-working-folders arguments.
                    if (ProductViewServices.DownloadService.DownloadDirectory(this.DevianceContextEntityId, parameterViewModel.LocalPath,
                        parameterViewModel.Recursive, parameterViewModel.EmptyDirectories, true, parameterViewModel.UseWorkingFolders, conversationData))
                    {
                        // Calling wrapper level method here to insure real-time replication
                        ProductViewServices.ProductConversationService.CommitProductConversation(conversationData);
                    }
                }
                catch (Exception exc)
                {
                    // The rollback runs before the error message is added. If the rollback itself
                    // throws, the exception leaves Execute, skips the removal of the dialog model,
                    // and reaches BeginExecute's fault handler.
                    if (conversationData != null)
                    {
                        ProductViewServices.ProductConversationService.RollbackProductConversation(conversationData);
                    }
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("CheckOutService_CheckOutDirectory_Failure", exc.Message));
                }
            }

            // Still our responsibility to delete transient data root.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(parameterViewModel, true);
        }

        #endregion

        #region << IAsyncViewModelCommand >>

        /// <summary>
        /// Runs Execute on a background task. It sets IsWorking before the start, reports task
        /// faults to ErrorProvider and clears IsWorking on completion.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = System.Threading.Tasks.Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            task.ContinueWith(_ =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var e in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }
                this.IsWorking = false;
            });
        }

        #endregion
    }

    #endregion

    // --------------------------------------------------------
    #region << DirectoryProduct.UndoCheckOut >>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [CommandPosition(1100)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DirectoryProductCommandsUndoCheckOutCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        #region << GenericViewModelCommand >>

        /// <summary>
        /// Undoes the directory check-out through CheckOutService. Failures become a localized
        /// error message and are not rethrown.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                ProductViewServices.CheckOutService.UndoCheckOutDirectory(this.DevianceContextEntityId);
            }
            catch (Exception exc)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("CheckOutService_UndoCheckOutDirectory_Failure", exc.Message));
            }
        }

        #endregion

        #region << IAsyncViewModelCommand >>

        /// <summary>
        /// Uses the same background pattern as the other commands: IsWorking is set before the task
        /// starts, task faults go to ErrorProvider, and IsWorking is cleared when the task
        /// completes.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = System.Threading.Tasks.Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            task.ContinueWith(_ =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var e in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }
                this.IsWorking = false;
            });
        }

        #endregion
    }

    #endregion

    // --------------------------------------------------------
    #region << DirectoryProduct.CheckInDirectory >>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [CommandPosition(1200)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class DirectoryProductCommandsCheckInCommand : GenericViewModelCommand, IAsyncViewModelCommand
    {
        #region << GenericViewModelCommand >>

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // Both options are fixed to true: check-in always walks subdirectories and also
                // includes directories that have no children.
                bool recursive = true;
                bool addDirectoriesWithoutChild = true;

                ProductViewServices.CheckOutService.CheckInAndUploadDirectory(this.DevianceContextEntityId, recursive, addDirectoriesWithoutChild);
            }
            catch (Exception exc)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("CheckOutService_CheckInAndUploadDirectory_Failure", exc.Message));
            }
        }

        #endregion

        #region << IAsyncViewModelCommand >>

        /// <summary>
        /// Runs Execute on a background task. It sets IsWorking before the start, reports task
        /// faults to ErrorProvider and clears IsWorking on completion.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = System.Threading.Tasks.Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
            task.ContinueWith(_ =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var e in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(e);
                    }
                }
                this.IsWorking = false;
            });
        }

        #endregion
    }

    #endregion

    #region << ArtefactsFromExcelDialogModel CreateEditArtefactsExcelMappingCommand >>

    /// <summary>
    /// Lets the user edit the Excel mapping of an import dialog. The edits are made on a copy,
    /// which replaces the model's mapping dialog only when the user confirms.
    /// </summary>
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ArtefactsFromExcelDialogCreateEditArtefactsExcelMappingCommand : ExecuteCmd<ArtefactsFromExcelDialogModel>
    {
        #region Overrides of ExecuteCmdBase<ArtefactsFromExcelDialogModel>

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService";

        /// <inheritdoc />
        protected override string OperationId => "CreateDialogAndMappingsFromFile";

        /// <inheritdoc />
        public override void Execute(ArtefactsFromExcelDialogModel contextViewModel, object contextView)
        {
            // A null context ends the command silently, before any dialog is shown.
            if (contextViewModel is null)
            {
                return;
            }

            var existingMappingDialog = contextViewModel.MappingDialog;

            // A context with no mapping dialog is an error. The exception is not caught in this
            // method.
            if(existingMappingDialog is null)
                throw new Exception("Something went wrong with the Mapping Dialog. Debug here!");

            // A new mapping dialog is filled from the existing one's view data, so cancelling
            // leaves the existing mapping untouched.
            var mappingDialog = new ArtefactsExcelMappingDialogModel();
            mappingDialog.InitNew(contextViewModel.EntityId);
            mappingDialog.InternalCopyFromViewData(existingMappingDialog.GetViewData<ProductViewDatas.ArtefactsExcelMappingDialogData>());

            bool dialogResult = ViewModelService.ViewService.ShowDialog(mappingDialog, contextView);

            // On confirm, the master and detail parts, where present, are marked as mapped. The
            // copy then becomes the model's mapping dialog, and a configuration change is
            // announced.
            if (dialogResult)
            {
                if (mappingDialog.Master != null)
                {
                    mappingDialog.Master.IsMapped = true;
                }

                if (mappingDialog.Detail != null)
                {
                    mappingDialog.Detail.IsMapped = true;
                }

                contextViewModel.MappingDialog = mappingDialog;
                contextViewModel.NotifyConfigurationChanged();
            }

            // Validation runs whether the dialog was confirmed or cancelled.
            contextViewModel.ExecuteValidate();
        }

        #endregion
    }

    #endregion

    #region << ArtefactsFromExcelDialogModel SelectParentPackageCommand >>

    /// <summary>
    /// Lets the user pick a parent package through an element browser and stores the chosen
    /// package's id and name on the import dialog model.
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ArtefactsFromExcelDialogSelectParentPackageCommand : ExecuteCmd<ArtefactsFromExcelDialogModel>
    {
        #region Overrides of ExecuteCmdBase<ArtefactsFromExcelDialogModel>

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryElementBrowserAndPreloadFirstInput";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(ArtefactsFromExcelDialogModel contextViewModel)
        {
            // Only the import dialog model itself is listed for refresh.
            return new List<ViewModel> { contextViewModel };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(ArtefactsFromExcelDialogModel contextViewModel)
        {
            // Keeps the base decision on asynchronous execution unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ArtefactsFromExcelDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel is null)
            {
                return;
            }

            // Runs the browser operation with the preload query and the dialog model as inputs and
            // an empty filter list. A result that is not a SelectElementDialogModel becomes null.
            var selectElementDialog = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                    GetInputViewModels(contextViewModel), GetFilters(), Enumerable.Empty<ViewModel>())
                as SelectElementDialogModel;

            // With no select dialog to show, the command ends without changing the model.
            if (selectElementDialog is null)
            {
                return;
            }

            // Only elements with write access may be selected, since the package will receive the
            // imported artefacts.
            selectElementDialog.RequiredAccessKind = AccessKind.Write;

            // The browser is expanded at the preloaded package only when an id was preloaded and
            // the user has write access to it.
            if (selectElementDialog.PreloadedEntityId != null && selectElementDialog.PreloadedEntityId.HasWriteAccessKind())
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(selectElementDialog, selectElementDialog.PreloadedEntityId);
            }

            // The result callback removes the select dialog from the factory first, so this
            // happens for OK and for every other result. The selected package is then applied only
            // on OK.
            ViewModelService.ViewService.ShowDialog(selectElementDialog, contextView, contextViewModel,
                result: result =>
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(selectElementDialog, withChildren: true);
                    if (result != DialogResult.OK)
                        return;

                    // An OK without a selection clears the package: the id becomes null and the
                    // name becomes an empty string.
                    if (selectElementDialog.SelectedElement != null)
                    {
                        contextViewModel.SelectedPackageId = selectElementDialog.SelectedElement.EntityId;
                        contextViewModel.SelectedPackageName = selectElementDialog.SelectedElement.TryGetName();
                    }
                    else
                    {
                        contextViewModel.SelectedPackageId = null;
                        contextViewModel.SelectedPackageName = "";
                    }
                });
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetInputViewModels(ArtefactsFromExcelDialogModel contextViewModel)
        {
            // The query preloads the currently selected package and its children, so the browser
            // opens at the previous choice.
            var queryBrowserInfo = new QueryBrowserInfoModel()
            {
                PreLoadedEntityId = contextViewModel.SelectedPackageId,
                LoadPreloadedEntityChildren = true
            };

            // InitNew is called after the object initializer has set the preload properties.
            queryBrowserInfo.InitNew();

            // The query info is yielded first and the dialog model second. This is the input order
            // the browser operation receives.
            yield return queryBrowserInfo;
            yield return contextViewModel;
        }

        /// <summary>
        /// An empty sequence, so the browser operation runs with no filters.
        /// </summary>
        private static IEnumerable<Filter> GetFilters()
        {
            yield break;
        }

        #endregion
    }

    #endregion
}
