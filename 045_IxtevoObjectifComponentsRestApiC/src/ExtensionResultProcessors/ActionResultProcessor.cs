/*
 * Handles an extension result made of one action by sending it, by type, to one of two processors
 * held as fields. PrintMessage goes to the message processor; File and UpdateSource both go to the
 * entity processor, and only UpdateSource passes its action type on. Any other type returns null.
 * Because the processors live as long as this instance, GetDownloadedFiles reports the files
 * downloaded by every earlier ProcessResult call on it.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionResultProcessors
{
    public class ActionResultProcessor : IExtensionExecutionResultProcessor
    {
        private readonly MessageResultProcessor _messageResultProcessor = new MessageResultProcessor();
        private readonly EntityResultProcessor _entityResultProcessor = new EntityResultProcessor();

        public bool CanProcess(Extension extension, ExtensionExecutionResult extensionExecutionResult)
        {
            // Accepted only if the result can be read as a single action.
            return extensionExecutionResult.AsAction() != null;
        }

        public ViewData ProcessResult(RiaSession session, object contextEntity, Extension extension, ExtensionExecutionResult extensionExecutionResult, ExtensionServiceApi remoteService)
        {
            var action = extensionExecutionResult.AsAction();
            if (action == null)
            {
                throw new NotSupportedException("Execution result cannot be processed.");
            }

            // The action's payload is wrapped as a new result so the nested processor can read it
            // in its own format.
            var result = new ExtensionExecutionResult(action.DataAsString);
            switch (action.ActionType)
            {
                case ExtensionActionType.PrintMessage:
                    if (!_messageResultProcessor.CanProcess(extension, result))
                    {
                        throw new NotSupportedException("_MESSAGE_|ExtensionService_Exceptions_PartialExecutionResultCannotBeProcessed");
                    }
                    return _messageResultProcessor.ProcessResult(session, contextEntity, extension, result, remoteService);
                // File and UpdateSource share the entity processor but use different overloads;
                // only UpdateSource gives the action type.
                case ExtensionActionType.File:
                    if (!_entityResultProcessor.CanProcess(extension, result))
                    {
                        throw new NotSupportedException("_MESSAGE_|ExtensionService_Exceptions_PartialExecutionResultCannotBeProcessed");
                    }
                    return _entityResultProcessor.ProcessResult(session, contextEntity, extension, result, remoteService);
                case ExtensionActionType.UpdateSource:
                    if (!_entityResultProcessor.CanProcess(extension, result))
                    {
                        throw new NotSupportedException("_MESSAGE_|ExtensionService_Exceptions_PartialExecutionResultCannotBeProcessed");
                    }
                    return _entityResultProcessor.ProcessResult(session, contextEntity, ExtensionActionType.UpdateSource, extension, result, remoteService);
            }

            // Action types other than the three above produce no view data.
            return null;
        }

        public RemoteExtensionServiceDownloadedFileBundle GetDownloadedFiles()
        {
            var messageBundle = _messageResultProcessor.GetDownloadedFiles();
            var entityBundle = _entityResultProcessor.GetDownloadedFiles();
            // When the message processor returns no bundle, the entity bundle is returned as it
            // is.
            if (messageBundle != null)
            {
                // Message files come before entity files in the combined bundle.
                return new RemoteExtensionServiceDownloadedFileBundle(messageBundle.Concat(entityBundle));
            }

            return entityBundle;
        }
    }
}
