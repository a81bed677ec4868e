/*
 * Opens the files behind a replication conflict side by side in Visual Studio Code. CanExecute
 * allows the command only for a ConflictEntityDetailViewModel whose import type is one of four
 * conflict or variant kinds and whose conflict entity has the FileProduct stereotype. Execute
 * climbs from the conflict entity to the enclosing ConflictBrowserViewModel to use its
 * conversation. It asks the compare service for the file products, downloads each one to a temp
 * file and passes the quoted paths to the code command line.
 */
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.IO;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ConflictEntityDetailViewModel")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandPosition(100)]
    public class ConflictEntityDetailViewModelProductCommandsCompareFileRevisionCommand : ExecuteCmd<ViewModel>
    {
        /// <summary>
        /// ModelServiceId and OperationId name the server operation that Execute calls to get the
        /// files to compare.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ConflictBrowserFileProductCompareService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryFileContainerToCompare";
            }
        }

        /// <summary>
        /// Only the detail view model the command ran on is refreshed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Returns false for any other context type, for other import types and for a missing or
        /// non-FileProduct conflict entity.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            var importContextVM = contextViewModel as ConflictEntityDetailViewModel;
            if (importContextVM == null)
            {
                return false;
            }

            if (!IsValidImportType(importContextVM.ImportType))
            {
                return false;
            }

            return IsFileProduct(importContextVM.ConflictEntity);
        }

        private bool IsValidImportType(ImportType type)
        {
            return type == ImportType.ConflictOnRevisions
                || type == ImportType.ConflictOnRevisionWithCurrentVersion
                || type == ImportType.OriginalFromVariant
                || type == ImportType.VariantFromOriginal;
        }
        private bool IsFileProduct(ConflictEntityViewModel entity)
        {
            return entity != null && entity.StereoTypeName == "FileProduct";
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var importContextVM = contextViewModel as ConflictEntityDetailViewModel;
            if (importContextVM == null || importContextVM.ConflictEntity == null)
                return;

            // The search starts at the conflict entity itself and follows ParentViewModel links;
            // an entity outside any browser raises an exception.
            var browserViewModel = SearchViewModelThroughParentViewModels<ConflictBrowserViewModel>(importContextVM.ConflictEntity);
            if (browserViewModel == null)
                throw new ArgumentException("Couldn't find ConflictBrowserViewModel");

            // Without a conversation in the browser the command does nothing.
            var conv = browserViewModel.Conversation;
            if (conv == null)
                return; 

            // A result that is not a GetFileProductsViewModel ends the command without opening
            // anything.
            var serviceResult = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, importContextVM.ConflictEntity, importContextVM.ConflictEntity, new List<ViewModel>(), false, conv) as GetFileProductsViewModel;
            if (serviceResult == null)
            {
                return;
            }

            var files = new List<string>();
            foreach (var prodViewModel in serviceResult.FileProducts)
            {
                var filePath = CreatePathWithDoubleQuotes(DownloadFile(prodViewModel));
                files.Add(filePath);
            }
            // Each quoted path is followed by one space, so files a and b give "a" "b" with a
            // trailing space; with no file products the argument is empty.
            ShellExecuteCompare(files.Aggregate(string.Empty, (current, path) => current + path + " "));
        }

        /// <summary>
        /// Returns the given view model itself when it already has the wanted type, and null when
        /// the parent chain ends without a match.
        /// </summary>
        private static TViewModel SearchViewModelThroughParentViewModels<TViewModel>(ViewModel contextViewModel) where TViewModel : ViewModel
        { 
            var parentViewModel = contextViewModel;
            while (parentViewModel != null && !(parentViewModel is TViewModel))
            {
                parentViewModel = parentViewModel.ParentViewModel;
            }

            return parentViewModel as TViewModel;
        }

        /// <summary>
        /// Each download runs in its own read-write product conversation. It is committed when
        /// useOriginalFileName comes back false and rolled back when true, and the returned path is
        /// the same in both cases.
        /// </summary>
        private static string DownloadFile(GetFileProductViewModel fileProductViewModel)
        {
            var conv = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);
            var dialogModel = DownloadService.CreateConflictDialogForOpeningFile();
            // A fresh random name under the temp folder is handed to the download as its target.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            bool useOriginalFileName;
            var filePath = DownloadService.DownloadFile(fileProductViewModel, path, conv, dialogModel, out useOriginalFileName, true);
            if (!useOriginalFileName)
            {
                ProductConversationService.CommitProductConversation(conv);
                return filePath;
            }

            ProductConversationService.RollbackProductConversation(conv);
            return filePath;
        }

        private static string CreatePathWithDoubleQuotes(string path)
        {
            return string.Format("\"{0}\"", path);
        }

        /// <summary>
        /// Runs "code -d -n" with the quoted paths, which asks Visual Studio Code for a diff in a
        /// new window. Any exception from the launch becomes an error line in the output instead of
        /// being thrown.
        /// </summary>
        private static void ShellExecuteCompare(string argument)
        {
            try
            {
                const string openPath = "code";
                const string arguments = "-d -n {0}";
                var formattedArguments = string.Format(arguments, argument);

                WpfViewService.ApplicationService.ShellExecute(openPath, formattedArguments, false);
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.BuildMessage("ShellExecute_VisualStudioCode_NotFound_Exception"));
            }
        }
    }
}
