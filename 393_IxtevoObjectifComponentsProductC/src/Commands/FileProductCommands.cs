/*
 * Holds two generic commands for FileProduct entities. The mail command downloads the file product
 * to a local path and builds a localized subject and body. It saves an Outlook .oft template with
 * the file attached into the temp folder, starts that template through the shell, and finally
 * deletes the downloaded copy. CreateMailWithAttachment stores both paths in properties that
 * Execute reads afterwards, so Execute's launch and cleanup depend on that call running first. The
 * import command opens an Excel import dialog for an Excel file product. It is available only when
 * base checks pass, the user holds artefact import rights, and the selection is an Excel file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoEmail;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(2300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class FileProductCommandsCreateAttachmentMailCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Set by CreateMailWithAttachment and read by Execute to start the mail; it keeps its
        /// value on the command instance between runs.
        /// </summary>
        public string MailFilePath { get; private set; }
        /// <summary>
        /// Local path of the downloaded copy; Execute's finally block deletes this file.
        /// </summary>
        public string FileProductFilePath { get; private set; }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModel = ViewModelService.QueryViewModel<FileProductMailViewModel>(contextViewModel);

            // A file larger than 100,000,000 bytes needs the user's confirmation; declining
            // returns before anything is downloaded or any path is set.
            if (viewModel.FileSizeInBytes > 100000000L)
            {
                var message = LocalizationService.Localize("ShareFileProduct_ConfirmQuestion");
                var caption = LocalizationService.Localize("ShareFileProduct_ConfirmCaption");

                if (!ViewModelService.ViewService.Confirm(message, caption, contextView))
                {
                    return;
                }
            }

            // Any exception from the download, the OFT save or the process start becomes an error
            // message in the output and is not rethrown.
            try
            {
                CreateMailWithAttachment(viewModel);
                // Starting the .oft path lets the shell open it with the application registered
                // for that extension.
                System.Diagnostics.Process.Start(MailFilePath);
            }
            catch (Exception ex)
            {
                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Error, ex.Message);
            }
            finally
            {
                // Runs after both success and failure; the empty check covers runs where no
                // download path was set, and the .oft file itself is left in place.
                if (!string.IsNullOrEmpty(FileProductFilePath) && File.Exists(FileProductFilePath))
                {
                    File.Delete(FileProductFilePath);
                }
            }
        }

        public void CreateMailWithAttachment(FileProductMailViewModel fileProductViewModel)
        {
            #region Mail Subject

            // The file product name is appended after a pipe to the message key, so it travels as
            // an argument inside the localized message string.
            var subject = LocalizationService.Localize("_MESSAGE_|ShareFileProduct_Messages_CalenderMail_Message_Subject|" + fileProductViewModel.Name);

            #endregion

            #region Mail Body

            var mailBody = GetMailBody(fileProductViewModel);

            #endregion
            
            MailFilePath = GetMailFilePath(fileProductViewModel);
            // The download result is opened without a check; a null path makes File.OpenRead
            // throw, and Execute reports that error.
            FileProductFilePath = DownloadService.TryDownloadFile(fileProductViewModel.EntityId);

            // The stream is disposed before Execute launches the mail and deletes the file, so the
            // handle is released by then.
            using (var fileStream = File.OpenRead(FileProductFilePath))
            {
                var isOftSaved = OutlookEmailService.TrySaveEmailAsOFT(MailFilePath, subject, mailBody, fileProductViewModel.Name, fileStream);

                // A failed save becomes an exception with a localized text, so Execute reports it
                // the same way as any other error.
                if (!isOftSaved)
                {
                    throw new Exception(LocalizationService.Localize("ShareFileProduct_Error_CantSaveOft"));
                }
            }
        }

        private string GetMailFilePath(FileProductMailViewModel fileProductViewModel)
        {
            var fileName = GetFileNameWithoutExtension(fileProductViewModel);
            var tempDirectory = Path.GetTempPath();

            // This creates the temp folder if it is missing, so the template can be written into
            // it.
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }

            // Files with the same name map to the same .oft path, e.g. "Plan.docx" and "Plan.pdf"
            // both give "Plan.oft".
            return Path.Combine(tempDirectory, fileName + ".oft");
        }

        private string GetFileNameWithoutExtension(FileProductMailViewModel fileProductViewModel)
        {
            // Keeps the text before the first dot: "Plan.v2.docx" gives "Plan", and a name
            // starting with a dot gives an empty string.
            return fileProductViewModel.Name.Split('.').FirstOrDefault();
        }

        private string GetMailBody(FileProductMailViewModel fileProductViewModel)
        {
            var mailBodyBuilder = new StringBuilder();
            mailBodyBuilder.AppendLine(LocalizationService.Localize("ShareFileProduct_Messages_CalenderMail_Message_Body_Header"));
            // The user's full name and the file name are passed as pipe-separated arguments to the
            // message.
            mailBodyBuilder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareFileProduct_Messages_CalenderMail_Message_Body_Content|" + ApplicationService.ActiveDatabaseUser.FullName + "|" + fileProductViewModel.Name));

            var activeProject = WorkspaceService.GetActiveProject();
            // A project line is preferred; the organisation line is added only without an active
            // project, and with neither the body has just the two lines above.
            if (activeProject != null)
            {
                var projectName = activeProject.TryGetName();
                mailBodyBuilder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareFileProduct_Messages_CalenderMail_Message_Body_Project|" + projectName));
            }
            else
            {
                var activeOrganization = WorkspaceService.GetActiveOrganization();
                if (activeOrganization != null)
                {
                    var organisationName = activeOrganization.TryGetName();
                    mailBodyBuilder.AppendLine(LocalizationService.Localize("_MESSAGE_|ShareFileProduct_Messages_CalenderMail_Message_Body_Organisation|" + organisationName));
                }
            }

            return mailBodyBuilder.ToString();
        }
    }

    [CommandPosition(2400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class FileProductCommandsImportArtifactsFromExcelCommand : GenericExecuteCmd
    {
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT = ExportImportRights.ArtefactImport;

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ExcelImportDialogService"; }
        }

        protected override string OperationId
        {
            get { return "CreateDialogAndMappingsFromFile"; }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // All three checks must pass, in this order: the base check, then import rights, then
            // whether the file is Excel.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            if (!ExportImportRightsService.HasNecessaryExportImportRights(NECESSARY_EXPORT_IMPORT_RIGHTS_ARTEFACT_IMPORT))
            {
                return false;
            }

            return ExcelImportDialogCommandService.IsExcelFile(contextViewModel);
        }

        /// <summary>
        /// In this command the selected viewmodel has to be a excel file. This was checked in the CanExecute-method. So we can assume the visibility identically.
        /// </summary>
        /// <param name="contextViewModel">the viewmodel</param>
        /// <returns>true if visible otherwise false</returns>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            return CanExecute(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A new service instance is built per run from the context; the string names the
            // entity type the import targets.
            ExcelImportDialogCommandService executer = new ExcelImportDialogCommandService(contextViewModel, contextView);

            executer.ShowExcelImportDialog("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement");
        }
    }
}
