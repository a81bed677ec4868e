using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.IO;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Services
{
    /// <summary>
    /// Opens the content of a document or a document template as a plain Word file, without the
    /// add-in customization the document loader puts on the files it opens, and uploads such a file
    /// back into its document. Each element has one such file, in the Uncustomized folder of the
    /// element's temporary folder, where the document loader writes its files.
    /// </summary>
    internal static class UncustomizedDocumentService
    {
        /// <summary>
        /// Writes the document's content to its plain file and opens it; a read-only file is only
        /// shown.
        /// </summary>
        public static void OpenDocument(DocumentViewModel documentViewModel, bool readOnly, bool generateContent)
        {
            // Generating writes the document's content, so it needs a read-write conversation.
            ConversationData conversation = ViewModelService.StartConversation(generateContent ? ConversationMode.ReadWrite : ConversationMode.ReadOnly);
            try
            {
                if (generateContent)
                {
                    WordViewService.DocumentGenerator.GenerateDocument(documentViewModel, conversation, false);
                }

                DocumentContentViewModel content = ViewModelService.QueryViewModel<DocumentContentViewModel>(documentViewModel, 0, null, conversation);
                string fileFullName = WriteUncustomizedFile(content.EntityId, content.Name, content.DataFormat, content.Content, conversation);
                ViewModelService.CommitConversation(conversation);
                Open(fileFullName, readOnly);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
                ViewModelService.RollbackConversation(conversation);
            }
        }

        /// <summary>
        /// Writes the template's content to its plain file and opens it; a read-only file is only
        /// shown.
        /// </summary>
        public static void OpenDocumentTemplate(DocumentTemplateViewModel documentTemplateViewModel, bool readOnly)
        {
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);
            try
            {
                DocumentTemplateContentViewModel content = ViewModelService.QueryViewModel<DocumentTemplateContentViewModel>(documentTemplateViewModel, 0, null, conversation);
                string fileFullName = WriteUncustomizedFile(content.EntityId, documentTemplateViewModel.Name, content.DataFormat, content.TemplateContent, conversation);
                ViewModelService.CommitConversation(conversation);
                Open(fileFullName, readOnly);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
                ViewModelService.RollbackConversation(conversation);
            }
        }

        /// <summary>
        /// Puts a chosen file, by default the document's plain file, into the document's content.
        /// </summary>
        public static void UploadDocument(DocumentViewModel documentViewModel)
        {
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
            try
            {
                DocumentContentViewModel content = ViewModelService.QueryViewModel<DocumentContentViewModel>(documentViewModel, 0, null, conversation);
                string fileFullName = GetFileFullName(content.EntityId, content.Name, content.DataFormat);
                if (!WpfViewService.ApplicationService.ShowOpenFileDialog(ref fileFullName))
                {
                    ViewModelService.RollbackConversation(conversation);
                    return;
                }

                using (Stream stream = File.OpenRead(fileFullName))
                {
                    ViewModelService.PutLargeData(stream, content.EntityId, content.Content, conversation);
                }

                ViewModelService.CommitConversation(conversation);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
                ViewModelService.RollbackConversation(conversation);
            }
        }

        private static string GetFileFullName(EntityId entityId, string name, string dataFormat)
        {
            string directory = Path.Combine(PATH.GetTmpDocDirectory(((ObjectifSessionInfo)ViewModelService.SessionInfo).ContextEntityId.Id, entityId.Id), "Uncustomized");
            string fileName = string.Join(string.Empty, name.Split(Path.GetInvalidFileNameChars())) + dataFormat;
            return Path.Combine(directory, fileName);
        }

        /// <summary>
        /// Streams the content as the loader does, then takes the customization off the file. An
        /// earlier file is replaced, read-only or not.
        /// </summary>
        private static string WriteUncustomizedFile(EntityId entityId, string name, string dataFormat, string contentName, ConversationData conversation)
        {
            string fileFullName = GetFileFullName(entityId, name, dataFormat);
            Directory.CreateDirectory(Path.GetDirectoryName(fileFullName));
            if (File.Exists(fileFullName))
            {
                File.SetAttributes(fileFullName, FileAttributes.Normal);
                File.Delete(fileFullName);
            }

            WordViewService.DocumentGenerator.StreamCustomizedWordDocumentToFile(entityId, contentName, fileFullName, conversation);
            WordViewService.DocumentGenerator.UnCustomizeWordDocument(fileFullName);
            return fileFullName;
        }

        private static void Open(string fileFullName, bool readOnly)
        {
            if (readOnly)
            {
                File.SetAttributes(fileFullName, FileAttributes.ReadOnly);
            }

            WpfViewService.ApplicationService.ShellExecute(fileFullName, string.Empty, true);
        }
    }
}
