/*
 * Runs a ReqIF export on a background thread. It turns the mapping dialog's rows into mapping view
 * models, calls the server's ExportReqIF operation and downloads the result to a local file.
 * Execute opens a read-write conversation that the worker and the completion handler share.
 * ExecuteExportReqIfDispatched builds mappings, exports, downloads and deletes the server's
 * temporary file. The completion handler then commits the conversation and marks success, or rolls
 * it back and shows a failure text. BuildMappings must finish before ExportReqIF, because the
 * mappings it creates live on the dialog model passed as the operation's input.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ReqIfExportDialogMappingViewDoExportCommand : ViewModelCommand<ReqIfExportDialogMappingViewModel>
    {
        /// <summary>
        /// Each Execute replaces the worker with a new one.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// The conversation is started here, before the worker runs. It is committed or rolled back
        /// only in the completion handler.
        /// </summary>
        public override void Execute(ReqIfExportDialogMappingViewModel contextViewModel, object contextView)
        {
            ConversationData conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += (s, e) => ExecuteExportReqIfDispatched(contextViewModel, conversation);
            _backgroundWorker.RunWorkerCompleted += (s, e) => ExecuteExportReqIfDispatchedCompleted(contextViewModel, conversation, e);
            _backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// A run counts as successful only when it was not cancelled and no exception escaped. A
        /// cancellation with no error reaches HandleFailure with a null exception, so only the
        /// generic failure text is shown.
        /// </summary>
        private void ExecuteExportReqIfDispatchedCompleted(ReqIfExportDialogMappingViewModel dialogModel, ConversationData conversation, RunWorkerCompletedEventArgs e)
        {
            bool succeeded = !e.Cancelled && e.Error == null;

            if (succeeded)
            {
                HandleSucceeded(dialogModel, conversation);
            }
            else
            {
                HandleFailure(dialogModel, conversation, e.Error);
            }
        }

        /// <summary>
        /// The rollback discards everything done in the conversation. The status text gets the
        /// exception message on a new line when an exception exists.
        /// </summary>
        private static void HandleFailure(ReqIfExportDialogMappingViewModel dialogModel, ConversationData conversation, Exception exception)
        {
            ViewModelService.RollbackConversation(conversation);
            dialogModel.OperationFailed = true;
            dialogModel.OperationStatus = LocalizationService.Localize("ReqIfExportDialog_OperationFailed");

            if (exception != null)
            {
                dialogModel.OperationStatus += Environment.NewLine;
                // Messages such as the one built in VerifyUniqueAttributeMapping go through
                // LocalizationManager rather than LocalizationService.
                dialogModel.OperationStatus += LocalizationManager.Instance.Localize(exception.Message);
            }
        }

        /// <summary>
        /// Setting IsExportFinished also disables ReqIfExportDialogMappingViewNavigateBackCommand,
        /// whose CanExecute checks that flag.
        /// </summary>
        private static void HandleSucceeded(ReqIfExportDialogMappingViewModel dialogModel, ConversationData conversation)
        {
            ViewModelService.CommitConversation(conversation);
            dialogModel.OperationSucceeded = true;
            dialogModel.OperationStatus = LocalizationService.Localize("ReqIfExportDialog_OperationSucceeded");
            dialogModel.IsExportFinished = true;
        }

        /// <summary>
        /// This runs on the worker thread. The three status flags are reset first, so a repeated
        /// export starts from a neutral state. IsExportInProgress stays true until the finally
        /// block.
        /// </summary>
        private void ExecuteExportReqIfDispatched(ReqIfExportDialogMappingViewModel dialogModel, ConversationData conversation)
        {
            dialogModel.OperationCanceled = false;
            dialogModel.OperationFailed = false;
            dialogModel.OperationSucceeded = false;

            dialogModel.IsExportInProgress = true;
            try
            {
                BuildMappings(dialogModel);
                const string ModelServiceId = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfService";
                const string OperationId = "ExportReqIF";
                // StringResult is used three ways below: its extension is checked, it is passed to
                // GetLargeData, and the result view model is the input for deleting the temporary
                // file.
                var resultViewModel = (ResultViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, dialogModel, dialogModel,
                    Enumerable.Empty<ViewModel>(), false, conversation);

                // When the server produced a .reqifz archive, the local path is adjusted so that
                // the saved file gets the archive extension.
                if (Path.GetExtension(resultViewModel.StringResult) == ".reqifz")
                {
                    dialogModel.ReqIfFileExportDataView.FilePath = GetArchiveFilePath(dialogModel.ReqIfFileExportDataView.FilePath);
                }

                // FileMode.Create overwrites an existing file at the chosen path.
                using (var localFileStream = new FileStream(dialogModel.ReqIfFileExportDataView.FilePath, FileMode.Create, FileAccess.Write))
                {
                    ViewModelService.GetLargeData(localFileStream, resultViewModel.StringResult, conversation);
                }

                // The temporary export file is deleted only after the download has finished,
                // within the same conversation.
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService",
                    "DeleteTempExportFile", resultViewModel, resultViewModel, Enumerable.Empty<ViewModel>(), false, conversation);
            }
            catch (Exception ex)
            {
                // The exception leaves DoWork, and BackgroundWorker hands it to the completion
                // handler as e.Error.
                throw ex;
            }
            finally
            {
                dialogModel.IsExportInProgress = false;
            }
        }

        /// <summary>
        /// Examples: "a.reqif" becomes "a.reqifz", "a.reqifz" is returned unchanged, and "a.xml"
        /// becomes "a.xml.reqifz". The comparison is case-sensitive, so "a.REQIF" becomes
        /// "a.REQIF.reqifz".
        /// </summary>
        private string GetArchiveFilePath(string filePath)
        {
            string extension = Path.GetExtension(filePath);

            if (extension == ".reqif")
            {
                return Path.ChangeExtension(filePath, ".reqifz");
            }
            else if (extension == ".reqifz")
            {
                return filePath;
            }
            return filePath + ".reqifz";
        }

        /// <summary>
        /// The four row collections are handled the same way. Rows whose ReqIfObject is not of the
        /// expected ReqIF type, including null, are skipped. IsSelectedThreeState != false treats
        /// null (indeterminate) as enabled, so only an explicit false disables a mapping.
        /// </summary>
        private void BuildMappings(ReqIfExportDialogMappingViewModel mappingModel)
        {
            foreach (SpecTypeMappingRowModel specTypeMappingRow in mappingModel.SpecificationMappingRows)
            {
                var specificationType = specTypeMappingRow.ReqIfObject as SpecificationTypeViewModel;

                if (specificationType != null)
                {
                    var mapping = CreateSpecTypeMapping(mappingModel, specTypeMappingRow.StereoType.Uuid, specificationType.Identifier, specificationType.LongName, specTypeMappingRow.IsSelectedThreeState != false);
                    // Duplicates are checked before the attribute mappings are built. A duplicate
                    // stops the export, but the spec type mapping created on the line above
                    // remains.
                    VerifyUniqueAttributeMapping(specTypeMappingRow, specificationType.LongName, specTypeMappingRow.AttributeDefinitionMappingRows);
                    BuildAttributeDefinitionMappings(mapping, specTypeMappingRow.AttributeDefinitionMappingRows);
                }
            }

            foreach (SpecTypeMappingRowModel specTypeMappingRow in mappingModel.RequirementMappingRows)
            {
                var specObjectType = specTypeMappingRow.ReqIfObject as SpecObjectTypeViewModel;

                if (specObjectType != null)
                {
                    var mapping = CreateSpecTypeMapping(mappingModel, specTypeMappingRow.StereoType.Uuid, specObjectType.Identifier, specObjectType.LongName, specTypeMappingRow.IsSelectedThreeState != false);
                    VerifyUniqueAttributeMapping(specTypeMappingRow, specObjectType.LongName, specTypeMappingRow.AttributeDefinitionMappingRows);
                    BuildAttributeDefinitionMappings(mapping, specTypeMappingRow.AttributeDefinitionMappingRows);
                }
            }

            foreach (SpecTypeMappingRowModel specTypeMappingRow in mappingModel.RelationshipMappingRows)
            {
                var specRelationType = specTypeMappingRow.ReqIfObject as SpecRelationTypeViewModel;

                if (specRelationType != null)
                {
                    var mapping = CreateSpecTypeMapping(mappingModel, specTypeMappingRow.StereoType.Uuid, specRelationType.Identifier, specRelationType.LongName, specTypeMappingRow.IsSelectedThreeState != false);
                    VerifyUniqueAttributeMapping(specTypeMappingRow, specRelationType.LongName, specTypeMappingRow.AttributeDefinitionMappingRows);
                    BuildAttributeDefinitionMappings(mapping, specTypeMappingRow.AttributeDefinitionMappingRows);
                }
            }

            foreach (SpecTypeMappingRowModel specTypeMappingRow in mappingModel.RelationGroupMappingRows)
            {
                var relationGroupType = specTypeMappingRow.ReqIfObject as RelationGroupTypeViewModel;

                if (relationGroupType != null)
                {
                    var mapping = CreateSpecTypeMapping(mappingModel, specTypeMappingRow.StereoType.Uuid, relationGroupType.Identifier, relationGroupType.LongName, specTypeMappingRow.IsSelectedThreeState != false);
                    VerifyUniqueAttributeMapping(specTypeMappingRow, relationGroupType.LongName, specTypeMappingRow.AttributeDefinitionMappingRows);
                    BuildAttributeDefinitionMappings(mapping, specTypeMappingRow.AttributeDefinitionMappingRows);
                }
            }
        }

        /// <summary>
        /// Throws on the first selected row whose ReqIfObject is the same instance as that of
        /// another selected row under this spec type. Rows that are unselected or have a null
        /// ReqIfObject never trigger the check. The message is a pipe-separated string with the
        /// attribute's LongName and the spec type name as arguments.
        /// </summary>
        private void VerifyUniqueAttributeMapping(SpecTypeMappingRowModel specTypeMappingRow, string specTypeName, IEnumerable<AttributeDefinitionMappingRowModel> attributeDefinitionRows)
        {
            foreach (AttributeDefinitionMappingRowModel curAttributeRow in attributeDefinitionRows)
            {
                if (curAttributeRow.ReqIfObject != null && curAttributeRow.IsSelected && attributeDefinitionRows.Any((cur)
                    => !ReferenceEquals(cur, curAttributeRow) && cur.IsSelected && ReferenceEquals(cur.ReqIfObject, curAttributeRow.ReqIfObject)))
                {
                    string attributeDefinition = curAttributeRow.ReqIfObject.LongName;
                    throw new Exception(string.Format("_MESSAGE_|ReqIfSupportComponent_Exceptions_ReqIfAttributeAlreadyMapped|{0}|{1}", attributeDefinition, specTypeName));
                }
            }
        }

        /// <summary>
        /// Every row with a ReqIfObject gets a mapping, including unselected ones, which get
        /// IsMappingEnabled false. An empty identifier marks a new attribute definition named after
        /// its LongName.
        /// </summary>
        private void BuildAttributeDefinitionMappings(SpecTypeMappingViewModel parentSpecType, IEnumerable<AttributeDefinitionMappingRowModel> attributeDefinitionRows)
        {
            foreach (AttributeDefinitionMappingRowModel attributeDefinitionRow in attributeDefinitionRows)
            {
                if (attributeDefinitionRow.ReqIfObject != null)
                {
                    AttributeDefinitionViewModel attributeDefinitionViewModel = attributeDefinitionRow.ReqIfObject;
                    
                    AttributeDefinitionMappingViewModel mappingViewModel = parentSpecType.CreateItemInAttributeDefinitionMappings(true);
                    mappingViewModel.AttributeDefinitionIdentifier = attributeDefinitionViewModel.Identifier;
                    mappingViewModel.IsMappingEnabled = attributeDefinitionRow.IsSelectedThreeState != false;

                    if (string.IsNullOrEmpty(mappingViewModel.AttributeDefinitionIdentifier))
                    {
                        mappingViewModel.IsNew = true;
                        mappingViewModel.NewName = attributeDefinitionViewModel.LongName;
                    }

                    // A property type row supplies its Uuid and IsCurrentState, and a domain
                    // element property row supplies its Name. Any other Property value, including
                    // null, throws ArgumentException, which fails the whole export.
                    if (attributeDefinitionRow.Property is ReqIfPropertyTypeViewModel)
                    {
                        var propertyType = (ReqIfPropertyTypeViewModel)attributeDefinitionRow.Property;
                        mappingViewModel.PropertyTypeUuid = propertyType.Uuid.ToString();
                        mappingViewModel.IsCurrentState = propertyType.IsCurrentState;
                    }
                    else if (attributeDefinitionRow.Property is ReqIfDomainElementPropertyViewModel)
                    {
                        mappingViewModel.PropertyName = ((ReqIfDomainElementPropertyViewModel)attributeDefinitionRow.Property).Name;
                    }
                    else
                    {
                        throw new ArgumentException("property type not implemented");
                    }

                    if (attributeDefinitionRow.EnumValueMappingRows.Any())
                    {
                        BuildEnumValueMappings(mappingViewModel, attributeDefinitionRow.EnumValueMappingRows);
                    }
                }
            }
        }

        /// <summary>
        /// Rows without a ReqIfObject are skipped. An empty ReqIF identifier marks the value as new
        /// and takes its LongName as the new name.
        /// </summary>
        private void BuildEnumValueMappings(AttributeDefinitionMappingViewModel attributeDefinition, IEnumerable<EnumValueMappingRowModel> enumValueRows)
        {
            foreach (EnumValueMappingRowModel enumValueRow in enumValueRows)
            {
                if (enumValueRow.ReqIfObject != null)
                {
                    EnumValueMappingViewModel mappingViewModel = attributeDefinition.CreateItemInEnumValueMappings(true);
                    mappingViewModel.EnumPropertyTypeValueUuid = enumValueRow.EnumValue.Uuid.ToString();
                    mappingViewModel.EnumValueIdentifier = enumValueRow.ReqIfObject.Identifier;
                    if (string.IsNullOrEmpty(mappingViewModel.EnumValueIdentifier))
                    {
                        mappingViewModel.IsNew = true;
                        mappingViewModel.NewName = enumValueRow.ReqIfObject.LongName;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a spec type mapping to the dialog's SelectedSpecTypeMappings and stores the
        /// stereotype Guid as a string. A null or empty identifier means the ReqIF type does not
        /// exist yet, so it is flagged IsNew with newReqIfTypeName.
        /// </summary>
        private SpecTypeMappingViewModel CreateSpecTypeMapping(ReqIfExportDialogMappingViewModel contextViewModel,
            Guid stereotypeUuid, string reqIfIdentifier, string newReqIfTypeName, bool isSetToImport)
        {
            SpecTypeMappingViewModel specTypeMappingViewModel = contextViewModel.CreateItemInSelectedSpecTypeMappings(true);
            specTypeMappingViewModel.SpecTypeIdentifier = reqIfIdentifier;
            specTypeMappingViewModel.StereotypeUuid = stereotypeUuid.ToString();
            specTypeMappingViewModel.IsMappingEnabled = isSetToImport;

            if (string.IsNullOrEmpty(reqIfIdentifier))
            {
                specTypeMappingViewModel.IsNew = true;
                specTypeMappingViewModel.NewName = newReqIfTypeName;
            }

            return specTypeMappingViewModel;
        }
    }
}
