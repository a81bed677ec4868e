/*
 * Runs a ReqIF import from the mapping dialog in two background stages that share one read-only
 * conversation. The first stage uploads the local file to a temporary path obtained from the
 * ReplicationService, rebuilds the spec-type, attribute and enum-value mappings from the dialog
 * rows, and asks ShowDifferencesFromReqIfToProject for the differences. If a conflict browser
 * comes back, its entries are pre-marked and shown. Confirming it starts a second worker that
 * calls ImportReqIF, while declining rolls the conversation back. Success commits the conversation
 * and failure rolls it back, and each sets the dialog's status flags and localized status text.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Linq;
   using System.IO;
   using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using ViewDatas = Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
   using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;
   using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

   [CommandPositionAttribute(3000), CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
   public class ReqIfImportDialogMappingViewDoImportCommand : ExecuteCmd<ReqIfImportDialogMappingViewModel>
   {
      #region properties

      /// <summary>
      /// Holds the worker for the differences stage; every Execute replaces it with a new one.
      /// </summary>
      private BackgroundWorker _backgroundWorker;

      protected override string ModelServiceId
      {
         get
         {
            return "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService";
         }
      }

      protected override string OperationId
      {
         get
         {
            return "ShowDifferencesFromReqIfToProject";
         }
      }

      /// <summary>
      /// Only the mapping dialog itself is refreshed after the operation.
      /// </summary>
      protected override List<ViewModel> GetViewModelsToRefresh(ReqIfImportDialogMappingViewModel contextViewModel)
      {
         return new List<ViewModel>
         {
            contextViewModel
         };
      }

      #endregion properties
      #region functions


      protected override bool GetExecuteAsync(ReqIfImportDialogMappingViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      /// <summary>
      /// Returns as soon as the worker starts. The conversation opened here travels through both
      /// stages and is ended only by a commit or a rollback in the completion handlers.
      /// </summary>
      public override void Execute(ReqIfImportDialogMappingViewModel contextViewModel, object contextView)
      {
         var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);

         _backgroundWorker = new BackgroundWorker
         {
            WorkerSupportsCancellation = false
         };
         _backgroundWorker.DoWork += (s, e) =>
         {
            ExecuteShowDifferencesDispatched(contextViewModel, contextView, conversation, e);
         };
         _backgroundWorker.RunWorkerCompleted += (s, e) =>
         {
            ExecuteShowDifferencesDispatchedCompleted(contextViewModel, contextView, conversation, e);
         };
         _backgroundWorker.RunWorkerAsync();
      }

      private void ExecuteShowDifferencesDispatched(ReqIfImportDialogMappingViewModel dialogModel, object contextView, ConversationData conversation, DoWorkEventArgs e)
      {
         // The status flags are reset so that a repeated run starts from a neutral state, and
         // IsImportInProgress stays true until the finally block runs.
         dialogModel.OperationCanceled = false;
         dialogModel.OperationFailed = false;
         dialogModel.OperationSucceeded = false;
         dialogModel.IsImportInProgress = true;

         // FilePath is replaced with the server temporary path for the operation call, so the
         // local path is kept here to restore it afterwards.
         var originalFilePath = dialogModel.FilePath;

         try
         {
            // idea: file upload and get temp file path
            var temporaryFileModelService = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
            var operationName = "GetTempFilePathForImport";
            // A freshly initialized ImportProjectDialogModel serves as both the context and the
            // argument for GetTempFilePathForImport.
            var importProjectDialogModel = new ImportProjectDialogModel();
            importProjectDialogModel.InitNew(null);
            var tempFileModel = (TempFileViewModel)ViewModelService.ExecuteOperation(temporaryFileModelService, operationName, importProjectDialogModel, importProjectDialogModel, new List<ViewModel>(), false, conversation);
            // remember absolute file path to read from local disk
            using (var stream = new FileStream(dialogModel.FilePath, FileMode.Open, FileAccess.Read))
            {
               // The local file's bytes are streamed into the temporary path within the same
               // conversation, so the server-side operation can read them.
               ViewModelService.PutLargeData(stream, tempFileModel.FilePath, conversation);
            }

            // Mappings are rebuilt from the current rows just before the comparison. A duplicate
            // property mapping throws here and ends up in HandleFailure through the worker's
            // error.
            BuildMappings(dialogModel);
            // set relative file path for uploaded file for json data transfer
            dialogModel.FilePath = tempFileModel.FilePath;
            // The operation's result reaches the completion handler through e.Result. A
            // ConflictBrowserViewModel means differences were found, and any other value is
            // treated as no changes.
            e.Result = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel, dialogModel, Enumerable.Empty<ViewModel>(), false, conversation);
         }
         catch(Exception exception)
         {
            // The exception leaves DoWork, and the BackgroundWorker hands it to the completion
            // handler as e.Error.
            throw exception;
         }
         finally
         {
            // reset file path to origin, it is used in buildmapping.
            dialogModel.FilePath = originalFilePath;
            // This runs on success and on failure alike, so the dialog leaves the in-progress
            // state either way.
            dialogModel.IsImportInProgress = false;
         }
      }

      /// <summary>
      /// Marks the entries bottom-up: children are processed before their parent. For example,
      /// children marked true, true and false give the parent null. Children all true give true,
      /// and children all false give false. A single null child is enough to keep a parent that is
      /// not fully true at null.
      /// </summary>
      private void MarkAllForImport(IEnumerable<ConflictEntityViewModel> items)
      {
         foreach (var current in items)
         {
            var subConflictCount = current.SubConflictEntities.Count;
            if (subConflictCount > 0)
            {
               MarkAllForImport(current.SubConflictEntities);

               var subConflictSelectedCount = current.SubConflictEntities.Count(i => i.IsMarkedForImport.HasValue && i.IsMarkedForImport.Value);
               var subConflictDeselectedCount = current.SubConflictEntities.Count(i => !i.IsMarkedForImport.HasValue);

               current.IsMarkedForImport = subConflictSelectedCount == subConflictCount
                  ? true
                  : subConflictSelectedCount + subConflictDeselectedCount > 0
                     ? null
                     : false;
            }
            else
            {
               // A leaf is marked for import unless it is disabled because of insufficient rights.
               current.IsMarkedForImport = !current.IsDisabledWithInsufficientRights;
            }
         }
      }

      /// <summary>
      /// Runs when the differences stage completes and decides whether to show the conflicts,
      /// commit a no-changes result or fail.
      /// </summary>
      private void ExecuteShowDifferencesDispatchedCompleted(ReqIfImportDialogMappingViewModel dialogModel, object contextView, ConversationData conversation, RunWorkerCompletedEventArgs e)
      {
         if (e.Cancelled)
         {
            return;
         }

         if (e.Error == null)
         {
            try
            {
               // Any other result, including null, is committed as a success with the no-changes
               // message appended.
               if (e.Result is ConflictBrowserViewModel)
               {
                  var conflictBrowser = (ConflictBrowserViewModel)e.Result;
                  // The entries are pre-marked before the browser is shown, so the user starts
                  // with every permitted entry selected.
                  MarkAllForImport(conflictBrowser.ConflictEntities);
                  conflictBrowser.Mode = ConflictBrowserMode.ReqIF;
                  conflictBrowser.Conversation = conversation;

                  var importDialogModelResult = ViewModelService.ViewService.ShowDialog(conflictBrowser, contextView);
                  // ShowDialog returns a nullable bool. Only an explicit true proceeds to the
                  // import, while false or null takes the rollback branch.
                  if (importDialogModelResult == true)
                  {
                     // The second stage runs on its own worker, and its completion handler decides
                     // between commit and rollback.
                     var backgroundWorker = new BackgroundWorker
                     {
                        WorkerSupportsCancellation = true
                     };
                     backgroundWorker.DoWork += (sender, args) =>
                     {
                        ImportReqIfDispatched(dialogModel, conflictBrowser, conversation, args);
                     };
                     backgroundWorker.RunWorkerCompleted += (sender, args) =>
                     {
                        ImportReqIfDispatchedCompleted(dialogModel, conversation, args);
                     };
                     backgroundWorker.RunWorkerAsync();
                  }
                  else
                  {
                     // On cancel the conversation is rolled back here.
                     ViewModelService.RollbackConversation(conversation);
                     dialogModel.OperationCanceled = true;
                     dialogModel.OperationStatus = LocalizationService.Localize("ReqIfImportDialog_OperationCanceled");
                  }
               }
               else
               {
                  var message = LocalizationService.Localize("ReqIfImportDialog_NoChangesFound");
                  HandleSucceeded(dialogModel, conversation, message);
               }
            }
            catch(Exception)
            {
               // An exception while showing the conflicts only rolls the conversation back; no
               // status flag or status text is set.
               ViewModelService.RollbackConversation(conversation);
            }
         }
         else
         {
            // An error from the first stage rolls back and shows the failure text together with
            // the exception message.
            HandleFailure(dialogModel, conversation, e.Error);
         }
      }

      /// <summary>
      /// Has no catch, so any exception from ImportReqIF reaches the completion handler as e.Error,
      /// while the finally block still clears IsImportInProgress.
      /// </summary>
      private void ImportReqIfDispatched(ReqIfImportDialogMappingViewModel dialogModel, ConflictBrowserViewModel conflictBrowser, ConversationData conversation, DoWorkEventArgs e)
      {
         try
         {
            dialogModel.IsImportInProgress = true;

            var viewModels = new List<ViewModel>();
            viewModels.Add(dialogModel);
            viewModels.Add(conflictBrowser);

            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            // The conflict browser is the context, and the dialog and browser are both passed as
            // arguments. The 'as' cast leaves ImportLog null if the result is not an
            // ImportLogDialogModel.
            var resultViewModel = ViewModelService.ExecuteOperation(ModelServiceId, "ImportReqIF", conflictBrowser, viewModels, Enumerable.Empty<ViewModel>(), false, conversation) as ImportLogDialogModel;
            dialogModel.ImportLog = resultViewModel;
         }
         finally
         {
            dialogModel.IsImportInProgress = false;
         }
      }

      private void ImportReqIfDispatchedCompleted(ReqIfImportDialogMappingViewModel dialogModel, ConversationData conversation, RunWorkerCompletedEventArgs e)
      {
         // Only a completion that is neither cancelled nor failed commits. A cancelled run has a
         // null e.Error, so the failure text then carries no exception message.
         if (!e.Cancelled && e.Error == null)
         {
            HandleSucceeded(dialogModel, conversation);
         }
         else
         {
            HandleFailure(dialogModel, conversation, e.Error);
         }
      }

      /// <summary>
      /// Commits first and then publishes success. An optional message goes on a new line after the
      /// success text, for example the no-changes message.
      /// </summary>
      private static void HandleSucceeded(ReqIfImportDialogMappingViewModel dialogModel, ConversationData conversation, string message = null)
      {
         ViewModelService.CommitConversation(conversation);
         dialogModel.OperationSucceeded = true;
         dialogModel.OperationStatus = LocalizationService.Localize("ReqIfImportDialog_OperationSucceeded");
         if (!string.IsNullOrEmpty(message))
         {
            dialogModel.OperationStatus += Environment.NewLine;
            dialogModel.OperationStatus += message;
         }
         // Only the success path sets IsImportFinished; HandleFailure leaves it as it was.
         dialogModel.IsImportFinished = true;
      }

      private static void HandleFailure(ReqIfImportDialogMappingViewModel dialogModel, ConversationData conversation, Exception exception)
      {
         // Rolls back before setting the flags, so the conversation is discarded on every failure
         // path that reaches here.
         ViewModelService.RollbackConversation(conversation);
         dialogModel.OperationFailed = true;
         dialogModel.OperationStatus = LocalizationService.Localize("ReqIfImportDialog_OperationFailed");
         if (exception != null)
         {
            dialogModel.OperationStatus += Environment.NewLine;
            // The exception message is passed through LocalizationManager; if that returns null,
            // only the newline is appended.
            dialogModel.OperationStatus += LocalizationManager.Instance.Localize(exception.Message, false, true, false)?.ToString();
         }
      }

      /// <summary>
      /// Rebuilds every spec-type mapping from the four row collections, with each row's
      /// ReqIfObject cast to the type its collection holds. Rows without a stereotype produce no
      /// mapping and no attribute mappings.
      /// </summary>
      private void BuildMappings(ReqIfImportDialogMappingViewModel mappingModel)
      {
         // first remove all old entries
         mappingModel.ClearSpecTypeMappings();

         foreach (var specTypeMappingRow in mappingModel.SpecificationMappingRows)
         {
            var specTypeViewModel = (SpecificationTypeViewModel)specTypeMappingRow.ReqIfObject;
            // A mapping is enabled unless IsSelectedThreeState is explicitly false, so a null
            // (partial) selection still counts as enabled.
            var newMapping = BuildSpecTypeMapping(mappingModel, specTypeViewModel.Identifier, specTypeMappingRow.StereoType, specTypeMappingRow.IsSelectedThreeState != false);
            if (newMapping != null)
            {
               // Uniqueness is checked before that row's attribute mappings are created, so a
               // duplicate throws before any of them exist.
               VerifyUniquePropertymapping(specTypeMappingRow, specTypeMappingRow.AttributeDefinitionMappingRows);
               BuildAttributeDefinitionMappings(newMapping, specTypeMappingRow.AttributeDefinitionMappingRows);
            }
         }
         foreach (var specTypeMappingRow in mappingModel.RequirementMappingRows)
         {
            var specTypeViewModel = (SpecObjectTypeViewModel)specTypeMappingRow.ReqIfObject;
            var newMapping = BuildSpecTypeMapping(mappingModel, specTypeViewModel.Identifier, specTypeMappingRow.StereoType, specTypeMappingRow.IsSelectedThreeState != false);
            if (newMapping != null)
            {
               VerifyUniquePropertymapping(specTypeMappingRow, specTypeMappingRow.AttributeDefinitionMappingRows);
               BuildAttributeDefinitionMappings(newMapping, specTypeMappingRow.AttributeDefinitionMappingRows);
            }
         }
         foreach (var specTypeMappingRow in mappingModel.RelationshipMappingRows)
         {
            var specTypeViewModel = (SpecRelationTypeViewModel)specTypeMappingRow.ReqIfObject;
            var newMapping = BuildSpecTypeMapping(mappingModel, specTypeViewModel.Identifier, specTypeMappingRow.StereoType, specTypeMappingRow.IsSelectedThreeState != false);
            if (newMapping != null)
            {
               VerifyUniquePropertymapping(specTypeMappingRow, specTypeMappingRow.AttributeDefinitionMappingRows);
               BuildAttributeDefinitionMappings(newMapping, specTypeMappingRow.AttributeDefinitionMappingRows);
            }
         }
         foreach (var specTypeMappingRow in mappingModel.RelationGroupMappingRows)
         {
            var specTypeViewModel = (RelationGroupTypeViewModel)specTypeMappingRow.ReqIfObject;
            var newMapping = BuildSpecTypeMapping(mappingModel, specTypeViewModel.Identifier, specTypeMappingRow.StereoType, specTypeMappingRow.IsSelectedThreeState != false);
            if (newMapping != null)
            {
               VerifyUniquePropertymapping(specTypeMappingRow, specTypeMappingRow.AttributeDefinitionMappingRows);
               BuildAttributeDefinitionMappings(newMapping, specTypeMappingRow.AttributeDefinitionMappingRows);
            }
         }
      }

      /// <summary>
      /// Rows without a target property are skipped. Each remaining row becomes an attribute
      /// mapping that is enabled unless its three-state selection is explicitly false.
      /// </summary>
      private void BuildAttributeDefinitionMappings(SpecTypeMappingViewModel parentSpecType, IEnumerable<AttributeDefinitionMappingRowModel> attributeDefinitionRows)
      {
         foreach (var attributeDefinitionRow in attributeDefinitionRows)
         {
            if (attributeDefinitionRow.Property != null)
            {
               var attributeDefinition = attributeDefinitionRow.ReqIfObject;
               var newAttributeMapping = parentSpecType.CreateItemInAttributeDefinitionMappings();
               newAttributeMapping.AttributeDefinitionIdentifier = attributeDefinition.Identifier;
               newAttributeMapping.IsMappingEnabled = attributeDefinitionRow.IsSelectedThreeState != false;
               // A property type is referenced by its Uuid, and an empty Guid marks a property
               // type that is to be created under its Name. A domain-element property is
               // referenced by name only, and any other kind throws.
               if (attributeDefinitionRow.Property is ReqIfPropertyTypeViewModel)
               {
                  var propertyTypeModel = (ReqIfPropertyTypeViewModel)attributeDefinitionRow.Property;
                  newAttributeMapping.PropertyTypeUuid = propertyTypeModel.Uuid.ToString();
                  newAttributeMapping.IsCurrentState = propertyTypeModel.IsCurrentState;

                  if (propertyTypeModel.Uuid == Guid.Empty)
                  {
                     newAttributeMapping.IsNew = true;
                     newAttributeMapping.NewName = propertyTypeModel.Name;
                  }
               }
               else if (attributeDefinitionRow.Property is ReqIfDomainElementPropertyViewModel)
               {
                  newAttributeMapping.PropertyName = ((ReqIfDomainElementPropertyViewModel)attributeDefinitionRow.Property).Name;
               }
               else
               {
                  throw new ArgumentException("property type not implemented");
               }

               // Enum value mappings are built only when the row has enum rows.
               if (attributeDefinitionRow.EnumValueMappingRows.Any())
               {
                  BuildEnumValueMappings(newAttributeMapping, attributeDefinitionRow.EnumValueMappingRows);
               }
            }
         }
      }

      /// <summary>
      /// Throws when two selected rows of the same spec type target the same property, compared
      /// with ==. For example, attributes A and B both mapped to property P produce a message
      /// string carrying P's name and the stereotype's name.
      /// </summary>
      private void VerifyUniquePropertymapping(SpecTypeMappingRowModel specTypeMappingRow, IEnumerable<AttributeDefinitionMappingRowModel> attributeDefinitionRows)
      {
         foreach (var curAttributeRow in attributeDefinitionRows)
         {
            if ((curAttributeRow.Property != null)
               && curAttributeRow.IsSelected)
            {
               if (attributeDefinitionRows.Any(cur => (cur != curAttributeRow)
                  && (cur.IsSelected && (cur.Property == curAttributeRow.Property))))
               {
                  var conflictingPropertyName = (curAttributeRow.Property is ReqIfDomainElementPropertyViewModel) ? ((ReqIfDomainElementPropertyViewModel)curAttributeRow.Property).Name : ((ReqIfPropertyTypeViewModel)curAttributeRow.Property).Name;
                  throw new Exception($"_MESSAGE_|ReqIfSupportComponent_Exceptions_PropertyAlreadyMapped|{conflictingPropertyName}|{specTypeMappingRow.StereoType.Name}");
               }
            }
         }
      }

      /// <summary>
      /// Rows without a chosen enum value are skipped. An empty Uuid marks a value that is to be
      /// created under its Name.
      /// </summary>
      private void BuildEnumValueMappings(AttributeDefinitionMappingViewModel attributeDefinition, IEnumerable<EnumValueMappingRowModel> enumValueRows)
      {
         foreach (var enumValueRow in enumValueRows)
         {
            if (enumValueRow.EnumValue != null)
            {
               var newEnumValueMapping = attributeDefinition.CreateItemInEnumValueMappings();
               newEnumValueMapping.EnumValueIdentifier = enumValueRow.ReqIfObject.Identifier;
               newEnumValueMapping.EnumPropertyTypeValueUuid = enumValueRow.EnumValue.Uuid.ToString();
               if (enumValueRow.EnumValue.Uuid == Guid.Empty)
               {
                  newEnumValueMapping.IsNew = true;
                  newEnumValueMapping.NewName = enumValueRow.EnumValue.Name;
               }
            }
         }
      }

      /// <summary>
      /// Returns null when no stereotype is chosen, which tells BuildMappings to skip that row. An
      /// empty stereotype Uuid marks the mapping as new and carries the stereotype name for
      /// creation.
      /// </summary>
      private SpecTypeMappingViewModel BuildSpecTypeMapping(ReqIfImportDialogMappingViewModel contextViewModel, string identifier, ReqIfStereoTypeViewModel stereotype, bool isSetToImport)
      {
         if (stereotype == null)
         {
            return null;
         }

         var newSpecTypeMapping = contextViewModel.CreateItemInSpecTypeMappings();
         newSpecTypeMapping.SpecTypeIdentifier = identifier;
         newSpecTypeMapping.IsMappingEnabled = isSetToImport;
         newSpecTypeMapping.StereotypeUuid = stereotype.Uuid.ToString();
         if (stereotype.Uuid == Guid.Empty)
         {
            newSpecTypeMapping.IsNew = true;
            newSpecTypeMapping.NewName = stereotype.Name;
         }
         return newSpecTypeMapping;
      }
      #endregion functions
   }
}
