using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using System.IO;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    #region Commands for Entity: Extension

    /// <summary>
    /// Implementation of GenericViewModelForEntityTypeCommand for entity type: Extension.
    /// </summary>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Extension")]
    [CommandPosition(200)]
    public class ExtensionCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// This method is called to decide whether the command is executed asynchronously or not.
        /// By default the command is executed synchronously.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // execute it synchronously
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Adds no condition of its own, so what the base command decides for the context view
        /// model holds unchanged.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // return true if the command can be executed on the contextViewModel
            return base.CanExecute(contextViewModel);
        }

        #region Confirm dialog

        /// <summary>
        /// override this methods to modify the content of the Confirm dialog.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A localization key that has no entry comes back starting with "@", so a missing
            // translation falls back to the English caption below.
            var caption = LocalizationService.Localize("ExtensionCommandsDeleteExtensionCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption =  "Delete Extension";
            }

            return caption;
        }

        /// <summary>
        /// override this methods to modify the content of the Confirm dialog.
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" means the key was not translated, and the fixed English
            // question is used instead.
            var question = LocalizationService.Localize("ExtensionCommandsDeleteExtensionCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the Extension?";
            }

            return question;
        }

        #endregion Confirm dialog

        /// <inheritdocs />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // call base implementation for delete
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdocs />
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // update element name to EntityName
            return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }

        /// <inheritdocs />
        public override bool DeleteWithReferencesCheck
        {
            /// In case of elements with references, change behaviour from direct delete to dialog.
            get { return true; }
        }

        /// <inheritdocs />
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // update element name to EntityName and References for Dialog content  
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

    }

    #endregion // Commands for Entity: Extension


    #region Commands for Entity: ExtensionSchema

    /// <summary>
    /// Implementation of GenericViewModelForEntityTypeCommand for entity type: ExtensionSchema.
    /// </summary>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    [DefaultCommand]
    public class ExtensionSchemaCommandsEditCommand : GenericUpdateViewWithDialogCmd<ExtensionSchemaDialogModel>
    {
        /// <inheritdocs />
        public override ExtensionSchemaDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // query the dialog model
            const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaService";
            // The service and operation ids must match the server-side model service that builds
            // the edit dialog model.
            const string OperationId = "QueryExtensionSchemaDialogForEdit";

            var dialogModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                Enumerable.Empty<ViewModel>(),
                Enumerable.Empty<ViewModel>(),
                false) as ExtensionSchemaDialogModel;

            // A service result that is null or not an ExtensionSchemaDialogModel stops the command
            // here, before SetupDialog would touch it.
            if (dialogModel == null)
            {
                throw new NullReferenceException(
                    "Cannot create ExtensionSchemaDialogModel");
            }

            SetupDialog(contextViewModel, dialogModel);

            return dialogModel;
        }

        /// <inheritdocs />
        public override void UpdateDialogModel(ViewModel contextViewModel, ExtensionSchemaDialogModel dialogModel, bool executeAsync)
        {
            // The schema text is rebuilt from the dialog fields before the base update, so the
            // saved Schema always matches what was edited.
            dialogModel.Schema = ExtensionSchemaService.CreateSchemaCode(dialogModel);
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
        }

        /// <inheritdocs />
        protected override void SetupDialog(ViewModel contextViewModel, ExtensionSchemaDialogModel dialogModel)
        {
            // The base setup runs first so that the read-only, dirty and check-state settings
            // below are applied on top of it.
            base.SetupDialog(contextViewModel, dialogModel);
            //initialize the check mode in EntityView according to the checkState in the model
            if(dialogModel.EntityView != null)
            {
                // The check state is verified before the referenceable sub-schemas are initialised
                // deeply, so that the sub-schemas start from a consistent check state.
                dialogModel.EntityView.VerifyCheckState();
                dialogModel.EntityView.InitCheckedReferenceableSubSchemasDeep();
            }

            if (!string.IsNullOrEmpty(dialogModel.SchemaValidationErrors))
            {
                // Errors arrive as a comma-separated list of localization keys, so "A,B" becomes
                // the two localized texts joined by a space.
                dialogModel.SchemaValidationErrors = string.Join(" ", dialogModel.SchemaValidationErrors.Split(',').Select(LocalizationService.Localize));
                // Marking the dialog dirty keeps it savable even when the user changes nothing,
                // since the stored schema has validation errors.
                dialogModel.IsDirty = true;
            }

            //Check if user has write Access rights for the schema. If not, the schema is shown readonly.
            if(!dialogModel.HasWriteAccessKind)
            {
                // Only ever set to true here; a schema without write access stays read-only even
                // if the base setup left it editable.
                dialogModel.IsReadOnly = true;
            }
        }
    }

    #endregion // Commands for Entity: ExtensionSchema


    #region Commands for Entity: ExtensionSchema

    /// <summary>
    /// Implementation of GenericViewModelForEntityTypeCommand for entity type: ExtensionSchema.
    /// </summary>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema")]
    [CommandPosition(200)]
    public class ExtensionSchemaCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// This method is called to decide whether the command is executed asynchronously or not.
        /// By default the command is executed synchronously.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // execute it synchronously
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Adds no condition, so whatever the base command decides for the context view model
        /// applies unchanged.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // return true if the command can be executed on the contextViewModel
            return base.CanExecute(contextViewModel);
        }

        #region Confirm dialog

        /// <summary>
        /// override this methods to modify the content of the Confirm dialog.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A key that comes back starting with "@" has no translation, so the fixed English
            // caption is used.
            var caption = LocalizationService.Localize("ExtensionSchemaCommandsDeleteExtensionSchemaCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption =  "Delete ExtensionSchema";
            }

            return caption;
        }

        /// <summary>
        /// override this methods to modify the content of the Confirm dialog.
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" means there is no translation, so the English question
            // below is shown.
            var question = LocalizationService.Localize("ExtensionSchemaCommandsDeleteExtensionSchemaCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the ExtensionSchema?";
            }

            return question;
        }

        #endregion Confirm dialog

        /// <inheritdocs />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // call base implementation for delete
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdocs />
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // update element name to EntityName
            return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }

        /// <inheritdocs />
        public override bool DeleteWithReferencesCheck
        {
            /// In case of elements with references, change behaviour from direct delete to dialog.
            get { return true; }
        }

        /// <inheritdocs />
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // update element name to EntityName and References for Dialog content  
            return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

    }

    #endregion // Commands for Entity: ExtensionSchema


    #region Commands for Entity: ExtensionSchema

    /// <summary>
    /// Implementation of GenericViewModelForEntityTypeCommand for entity type: ExtensionSchema.
    /// </summary>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class ExtensionSchemaCommandsOpenFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null result means the schema entity is gone, most likely deleted by another user,
            // so the user gets an info message and nothing is written.
            var extensionSchemaModel = ViewModelService.QueryViewModel<ExtensionSchemaJsonSchemaViewModel>(DevianceContextEntityId);

            if (extensionSchemaModel == null)
            {
                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationService.BuildMessage("MultiUserException_EntityDeleted"));
                return;
            }

            // The file name comes from the schema name, so two schemas with the same name
            // overwrite the same temp file.
            string filePath = Path.Combine(Path.GetTempPath(), extensionSchemaModel.Name + ".json");

            // The file must be fully written and closed before the shell opens it, otherwise the
            // viewer may see a partial or locked file.
            WriteToFile(filePath, GenerateSchema(extensionSchemaModel));

            ShellExecuteOpen(filePath);
        }

        /// <summary>
        /// Reads the stored schema text and writes it out again through the alias writer to get the
        /// exported JSON.
        /// </summary>
        private string GenerateSchema(ExtensionSchemaJsonSchemaViewModel extensionSchemaModel)
        {
            var jsonSchemaV7Reader = new JsonSchemaV7Reader();
            jsonSchemaV7Reader.ReadSchema(extensionSchemaModel.Schema);
            var jsonSchemaWriter = new JsonSchemaV7AliasWriter(jsonSchemaV7Reader);

            return jsonSchemaWriter.GenerateSchema();
        }

        private void WriteToFile(string filePath,string content)
        {
            // Passing false for append truncates any earlier export at the same path.
            using (StreamWriter outputFile = new StreamWriter(filePath, false))
            {
                outputFile.WriteLine(content);
            }
        }

        private void ShellExecuteOpen(string path)
        {
            try
            {
                // The file opens with whatever program the shell has associated with .json.
                WpfViewService.ApplicationService.ShellExecute(path);
            }
            catch (Exception e)
            {
                // A failure to open is reported through the error provider rather than thrown,
                // because the export file has already been written.
                ErrorProvider.Instance.AddError(e);
            }
            
        }
    }

    #endregion // Commands for Entity: ExtensionSchema


    #region Commands for Entity: ExtensionSchema

    /// <summary>
    /// Implementation of GenericViewModelForEntityTypeCommand for entity type: ExtensionSchema.
    /// </summary>

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema")]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class ExtensionSchemaCommandsOpenInVSCodeCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null result means the entity no longer exists, so an info message is shown and
            // nothing is exported.
            var extensionSchemaModel = ViewModelService.QueryViewModel<ExtensionSchemaJsonSchemaViewModel>(DevianceContextEntityId);

            if (extensionSchemaModel == null)
            {
                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationService.BuildMessage("MultiUserException_EntityDeleted"));
                return;
            }

            // The same temp path rule as the open-file command applies, so both commands write to
            // and overwrite one file per schema name.
            string filePath = Path.Combine(Path.GetTempPath(), extensionSchemaModel.Name + ".json");

            WriteToFile(filePath, GenerateSchema(extensionSchemaModel));

            // The path is quoted because it is passed as part of a command-line argument string,
            // and temp paths can contain spaces.
            string doubleQuotedPath = WrapPathWithDoubleQuotes(filePath);

            ShellExecuteOpen(doubleQuotedPath);
        }

        private string GenerateSchema(ExtensionSchemaJsonSchemaViewModel extensionSchemaModel)
        {
            var jsonSchemaV7Reader = new JsonSchemaV7Reader();
            jsonSchemaV7Reader.ReadSchema(extensionSchemaModel.Schema);
            var jsonSchemaWriter = new JsonSchemaV7AliasWriter(jsonSchemaV7Reader);

            return jsonSchemaWriter.GenerateSchema();
        }

        private string WrapPathWithDoubleQuotes(string path)
        {
            return $"\"{path}\"";
        }

        private static void WriteToFile(string filePath, string content)
        {
            using (StreamWriter outputFile = new StreamWriter(filePath, false))
            {
                outputFile.WriteLine(content);
            }
        }

        /// <summary>
        /// showWindow defaults to false, so no separate console window is shown for the launcher.
        /// </summary>
        private void ShellExecuteOpen(string doubleQuotedPath, bool showWindow=false)
        {
            try
            {
                // Runs "code -r <path>"; -r tells the editor to reuse an existing window.
                WpfViewService.ApplicationService.ShellExecute("code", $"-r {doubleQuotedPath}", showWindow);
            }
            catch (Exception)
            {
                // show error message that vscode is not installed or not in path
                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Info, LocalizationService.BuildMessage("ShellExecute_VisualStudioCode_NotFound_Exception"));
            }
        }
    }

    #endregion // Commands for Entity: ExtensionSchema
}
