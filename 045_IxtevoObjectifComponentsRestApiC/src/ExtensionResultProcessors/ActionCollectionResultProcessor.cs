/*
 * Handles an extension result made of several actions by splitting it into entity updates, files
 * and messages and passing each action to a new processor of its own. Entity updates run first,
 * then files, then messages, and the order within each group is kept. Only the messages give the
 * returned view data, gathered into one OutputMessagesViewData; the other groups only act through
 * their processors, and with no messages the method returns null. Every processor created is kept,
 * so GetDownloadedFiles, called after ProcessResult, can collect the downloaded files of all of
 * them. Actions of other types are ignored here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionResultProcessors
{
    public class ActionCollectionResultProcessor : IExtensionExecutionResultProcessor
    {
        /// <summary>
        /// These lists are never cleared, so processors from earlier ProcessResult calls on the
        /// same instance still add their files to GetDownloadedFiles.
        /// </summary>
        private readonly List<MessageResultProcessor> _messageResultProcessors = new List<MessageResultProcessor>();
        private readonly List<EntityResultProcessor> _entityResultProcessors = new List<EntityResultProcessor>();

        /// <summary>
        /// Accepted only if the result can be read as an action collection.
        /// </summary>
        public bool CanProcess(Extension extension, ExtensionExecutionResult extensionExecutionResult)
        {
            return extensionExecutionResult.AsActionCollection() != null;
        }

        public ViewData ProcessResult(RiaSession session, object contextEntity, Extension extension, ExtensionExecutionResult extensionExecutionResult, ExtensionServiceApi remoteService)
        {
            // ToList builds the list once, so the three filters below do not each read the result
            // again.
            var actionCollection = extensionExecutionResult.AsActionCollection()?.ToList();

            // Null when the result is not an action collection, for instance if CanProcess was
            // skipped.
            if (actionCollection == null)
            {
                throw new NotSupportedException("Execution result cannot be processed.");
            }

            var messages = actionCollection.Where(a => a.ActionType == ExtensionActionType.PrintMessage).ToList();
            var files = actionCollection.Where(a => a.ActionType == ExtensionActionType.File).ToList();
            var entities = actionCollection.Where(a => a.ActionType == ExtensionActionType.UpdateSource).ToList();

            //All other types of actions registered in the extension, but not processed by this result processor, need to be processed by other couple action type-result processor, e.g. for 
            //the following action types: Diagram1, ChangeDataStoredInFields, IterationContent, Layout, RelationshipQuery, ... .
            //The extension should be engineered in a way that the extension actions are in the right order, first all Entity, Message and File actions
            //should be present in the extension for being processed by this processor.

            foreach (var entity in entities)
            {
                // A new processor for each action keeps that action's downloaded files apart and
                // on record for GetDownloadedFiles.
                var processor = AddEntityResultProcessor();
                var entityResult = new ExtensionExecutionResult(entity.DataAsString);
                if (!processor.CanProcess(extension, entityResult))
                {
                    // Throws at the first action that cannot be handled; actions handled before it
                    // stay applied.
                    throw new NotSupportedException("_MESSAGE_|ExtensionService_Exceptions_PartialExecutionResultCannotBeProcessed");
                }
                processor.ProcessResult(session, contextEntity, entity.ActionType, extension, entityResult, remoteService);
            }

            foreach (var file in files)
            {
                // File actions also go to an EntityResultProcessor, but through the overload that
                // takes no action type.
                var processor = AddEntityResultProcessor();
                var fileResult = new ExtensionExecutionResult(file.DataAsString);
                if (!processor.CanProcess(extension, fileResult))
                {
                    throw new NotSupportedException("_MESSAGE_|ExtensionService_Exceptions_PartialExecutionResultCannotBeProcessed");
                }
                processor.ProcessResult(session, contextEntity, extension, fileResult, remoteService);
            }

            if (messages.Any())
            {
                // Select is lazy: the processors are created and run only when ToList enumerates
                // the sequence below.
                var viewDatas = messages.Select(ma =>
                {
                    var processor = AddMessageResultProcessor();
                    var messageResult = new ExtensionExecutionResult(ma.DataAsString);
                    if (!processor.CanProcess(extension, messageResult))
                    {
                        throw new NotSupportedException("_MESSAGE_|ExtensionService_Exceptions_PartialExecutionResultCannotBeProcessed");
                    }
                    return processor.ProcessResult(session, contextEntity, extension, messageResult, remoteService);
                });
                // Cast requires every message result to be an OutputMessageViewData, or it throws
                // InvalidCastException.
                var messagesList = viewDatas.Cast<OutputMessageViewData>().ToList();
                return new OutputMessagesViewData()
                {
                    Messages = new ViewDataCollection<OutputMessageViewData>(messagesList)
                };
            }
            // Null when there are no message actions, even if entity or file actions were
            // processed.
            return null;
        }

        public RemoteExtensionServiceDownloadedFileBundle GetDownloadedFiles()
        {
            // Files from entity processors come first, then those from message processors, each in
            // the order the processors were created.
            var allFiles = _entityResultProcessors.SelectMany(p => p.GetDownloadedFiles())
                .Concat(_messageResultProcessors.SelectMany(p => p.GetDownloadedFiles()));
            return new RemoteExtensionServiceDownloadedFileBundle(allFiles);
        }

        private EntityResultProcessor AddEntityResultProcessor()
        {
            var processor = new EntityResultProcessor();
            _entityResultProcessors.Add(processor);
            return processor;
        }

        private MessageResultProcessor AddMessageResultProcessor()
        {
            var processor = new MessageResultProcessor();
            _messageResultProcessors.Add(processor);
            return processor;
        }
    }
}
