/*
 * Turns an extension's message result into an OutputMessageViewData for the user interface. Info
 * and Warning messages are returned, an Error message is thrown as an Exception, and any other
 * message type is shown as Info. This processor never downloads files, so GetDownloadedFiles
 * always returns a new empty bundle.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionResultProcessors
{
    /// <summary>
    /// Processes the extension's execution result if it is an {@link MessageResult}.
    /// This result is an outputMessage that is returned to the user interface.
    /// </summary>
    public class
       MessageResultProcessor : IExtensionExecutionResultProcessor
    {
        /**
         * {@inheritDoc}
         */
        public bool CanProcess(Extension extension, ExtensionExecutionResult extensionExecutionResult)
        {
            // Accepts any result that can be read as a message, without checking schemas or
            // message types.
            return extensionExecutionResult.AsMessage() != null;
        }

        /**
         * {@inheritDoc}
         */
        public ViewData ProcessResult(RiaSession session, object contextEntity, Extension extension,
                                       ExtensionExecutionResult extensionExecutionResult,
                                       ExtensionServiceApi remoteService)
        {
            var messageResult = extensionExecutionResult.AsMessage();
            // Repeats the CanProcess check for callers that call ProcessResult without calling
            // CanProcess first.
            if (messageResult == null)
            {
                throw new System.NotSupportedException("Execution result cannot be processed.");
            }
            //message is optional
            if (messageResult.Message == null)
            {
                // Replacing null with an empty string means the returned view data and the thrown
                // exception never carry a null message.
                messageResult.Message = string.Empty;
            }
            // The cases are the transfer-layer message types. Each one is mapped to an
            // OutputMessageType or, for Error, to an exception.
            switch (messageResult.MessageType)
            {
                case ExtensionServiceInterface.DataTransfer.ExtensionMessageResponseType.Info:
                    return new OutputMessageViewData()
                    {
                        Message = messageResult.Message,
                        MessageType = OutputMessageType.Info
                    };
                case ExtensionServiceInterface.DataTransfer.ExtensionMessageResponseType.Warning:
                    return new OutputMessageViewData()
                    {
                        Message = messageResult.Message,
                        MessageType = OutputMessageType.Warning
                    };
                case ExtensionServiceInterface.DataTransfer.ExtensionMessageResponseType.Error:
                    // An Error message returns no view data. Its text becomes the message of the
                    // thrown Exception.
                    throw new Exception(messageResult.Message);
            }
            // Any message type not handled above is returned as an Info message.
            return new OutputMessageViewData
            {
                Message = messageResult.Message,
                MessageType = OutputMessageType.Info
            };
        }

        /**
         * {@inheritDoc}
         */
        public RemoteExtensionServiceDownloadedFileBundle GetDownloadedFiles()
        {
            //message results cannot execute file download requests
            return new RemoteExtensionServiceDownloadedFileBundle();
        }
    }
}
