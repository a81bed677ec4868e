/*
 * Uploads a local file as a new file product and returns the created view model. It checks that
 * the file exists, opens a read-write product conversation, hashes the file into the dialog
 * model's checksum, and asks the product model service to create the file entity with a preview.
 * It then streams the file bytes into that entity's "Content" and commits the conversation. Any
 * failure after the conversation opens logs a failure message, rolls back and rethrows, and the
 * file stream is closed in every case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
    /// <summary>
    /// Provides logic for handling document content on domain service layer.
    /// </summary>
    internal static class CreateFileService
    {
        /// <summary>
        /// Gets the model service id.
        /// </summary>
        /// <value>
        /// The model service id.
        /// </value>
        private static string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ProductComponent.ProductServices.ProductService"; }
        }

        /// <summary>
        /// Gets the operation id.
        /// </summary>
        /// <value>
        /// The operation id.
        /// </value>
        private static string OperationId
        {
            get { return "CreateFileProductPreview"; }
        }

        /// <summary>
        /// Creates new file works with preview.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        /// <exception cref="FileNotFoundException"></exception>
        public static bool CreateFileProduct(ViewModel contextViewModel, FileProductDialogViewModel dialogModel, out FileProductViewModel createdFileProduct)
        {
            // The check runs before any conversation opens, so a missing file throws without a
            // rollback or any output message.
            if (!File.Exists(dialogModel.LocalFilePath))
                throw new FileNotFoundException("File not found", dialogModel.LocalFilePath);

            // Both are declared outside the try so the catch and finally blocks can tell whether
            // the conversation or the stream was actually created.
            ConversationData conversationData = null;
            FileStream fs = null;

            try
            {
                conversationData = ProductConversationService.StartProductConversation(ConversationMode.ReadWrite);

                // A null conversation leaves conversationData null, so the catch block rethrows
                // without logging a failure or rolling back.
                if (conversationData == null)
                    throw new NotSupportedException(LocalizationService.BuildMessage("Services_Exception_MultipleConversations"));

                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("DirectoryImportService_UploadFiles_Step", new string[] { "1", "1", dialogModel.Name }));

                fs = new FileStream(dialogModel.LocalFilePath, FileMode.Open, FileAccess.Read);
                // Hashing reads the stream to its end; BitConverter writes each hash byte as two
                // hex digits joined by hyphens, e.g. bytes 0x0A, 0xFF become "0A-FF".
                dialogModel.Checksum = BitConverter.ToString(MD5.Create().ComputeHash(fs));

                var createdFile = ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    "CreateFileWithPreview",
                    ApplicationService.ActiveDatabaseUser.ToViewModel(),
                    dialogModel,
                    new List<ViewModel>(),
                    false,
                    conversationData) as FileProductViewModel;

                // Any result that is not a FileProductViewModel lands in the catch block, which
                // rolls the conversation back.
                if (createdFile == null)
                    throw new Exception();

                // Rewinding is required because hashing left the position at the end, so the
                // upload would otherwise read no bytes.
                fs.Position = 0;
                ViewModelService.PutLargeData(fs, createdFile.EntityId, "Content", conversationData);

                ProductConversationService.CommitProductConversation(conversationData);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                // The out value is set only on this path; every failure throws, so the method
                // returns true whenever it returns at all.
                createdFileProduct = createdFile;

                return true;
            }
            catch (Exception)
            {
                if (conversationData != null)
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                    ProductConversationService.RollbackProductConversation(conversationData);
                }
                // A bare throw rethrows the original exception with its stack trace.
                throw;
            }
            finally
            {
                // fs is still null if the failure happened before the stream was opened.
                if (fs != null)
                    fs.Close();
            }
        }
    }
}
