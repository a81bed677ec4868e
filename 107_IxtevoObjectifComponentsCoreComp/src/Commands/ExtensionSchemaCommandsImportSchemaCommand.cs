/*
 * Imports a JSON schema file into an extension schema entity through the SetJsonSchema operation
 * of the extension schema service. Execute shows an open-file dialog and reads the chosen file as
 * text. It sends that text in an ExtensionSchemaJsonSchemaImportViewModel. If the result flags an
 * incompatible context stereotype, the user is asked whether to reassign it, and the same view
 * model is sent a second time with that answer. Otherwise success is reported after the first
 * call. Any exception in this flow is handed to ErrorProvider instead of propagating.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema")]
    [CommandPosition(500)]
    public class ExtensionSchemaCommandsImportSchemaCommand : GenericViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaService";
        private const string OperationId = "SetJsonSchema";

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                string JsonFormat = LocalizationService.Localize("FileFormat_JSON");
                string AllFiles = LocalizationService.Localize("FileFormat_AllFiles");
                // Builds pipe-separated description/pattern pairs for the file dialog; with
                // localized texts "JSON" and "All files" this gives "JSON (*.json)|*.json|All
                // files (*.*)|*.*".
                string Filter = string.Format("{0} (*.json)|*.json|{1} (*.*)|*.*", JsonFormat, AllFiles);
                string filePath = "";
                // filePath is filled through the ref argument and used only after a true return; a
                // false return ends the command without reading anything.
                if (!WpfViewService.ApplicationService.ShowOpenFileDialog(Filter, ref filePath))
                {
                    return;
                }

                // The whole file is read as one string; read failures end up in the catch block
                // below.
                var schema = File.ReadAllText(filePath);
                var schemaImportViewModel = new ExtensionSchemaJsonSchemaImportViewModel
                {
                    Schema = schema,
                    AllowReassigningContextStereoType = null
                };
                // The import view model is bound to the deviance context and to the owner entity
                // of the current view model.
                schemaImportViewModel.Init(DevianceContextEntityId, contextViewModel.OwnerEntityId);

                // The as-cast turns a result of any other type into null, which the next check
                // treats as a success.
                var schemaResult = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                    DevianceContextEntityId, new[] { schemaImportViewModel }, Enumerable.Empty<ViewModel>()) as ExtensionSchemaJsonSchemaImportResultViewModel;

                // The confirmation path is taken only when the service reports that the schema's
                // context stereotype differs from the current one.
                if (schemaResult == null || !schemaResult.IsContextStereoTypeIncompatible)
                {
                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.BuildMessage("JsonSchemaImport_Output_Successful"));
                    return;
                }

                string caption = LocalizationService.Localize("JsonSchemaImport_ConfirmStereoTypeReassignment_Caption");
                string question = string.Format(LocalizationService.Localize("JsonSchemaImport_ConfirmStereoTypeReassignment_Question"),
                    schemaResult.CurrentContextStereoTypeName, schemaResult.ContextStereoTypeNameToAssign);

                // Three outcomes: Cancel stops without a second call, OK allows reassignment, and
                // any other result sends false.
                DialogResult dialogResult = ViewModelService.ViewService.ConfirmOrCancel(question, caption);
                if (dialogResult == DialogResult.Cancel)
                {
                    return;
                }

                // AllowReassigningContextStereoType is null for the first call and is set only
                // here. Reusing the same view model instance means the second call carries the
                // same schema text.
                schemaImportViewModel.AllowReassigningContextStereoType = dialogResult == DialogResult.OK;
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                    DevianceContextEntityId, new[] { schemaImportViewModel }, Enumerable.Empty<ViewModel>());
                OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.BuildMessage("JsonSchemaImport_Output_Successful"));
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }
    }


}
