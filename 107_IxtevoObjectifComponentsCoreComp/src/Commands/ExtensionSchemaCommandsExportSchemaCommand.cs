/*
 * Exports the JSON schema of an extension schema to a file. The suggested file name comes from the
 * element name, then from the view model's name, then from an empty string; invalid characters are
 * stripped and ".json" is appended. After the user confirms a path, the schema view model is
 * queried by DevianceContextEntityId and its Schema text is written to the file. Errors are
 * reported through ErrorProvider, and the output message is marked as failed only when it has
 * already been written.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExtensionSchemaCommandsExportSchemaCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            bool errorOccured = false;
            try
            {
                // The boolean result is ignored; a null elementName falls through to the name
                // fallbacks below.
                ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out var elementName);
                string zipFileFormatJson = LocalizationService.Localize("FileFormat_JSON");
                string zipFileFormatAllFiles = LocalizationService.Localize("FileFormat_AllFiles");
                string filter = $"{zipFileFormatJson} (*.json)|*.json|{zipFileFormatAllFiles} (*.*)|*.*";
                // For example, an element name "A/B" suggests "AB.json", and when no name is found
                // the suggestion is just ".json".
                string filePath = $"{(EnsureValidFileName(elementName ?? ViewModelExtension.TryGetName(contextViewModel) ?? string.Empty))}.json";
                if (!WpfViewService.ApplicationService.ShowSaveFileDialog(filter, ref filePath))
                {
                    return;
                }

                ExtensionSchemaJsonSchemaViewModel schemaViewModel = ViewModelService.QueryViewModel<ExtensionSchemaJsonSchemaViewModel>(DevianceContextEntityId);
                OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.BuildMessage("JsonSchemaExport_Output_SavingData"));
                // Set only once the Info message exists, so the catch completes that message with
                // the failure text; failures before this point only record the error.
                errorOccured = true;

                // File.WriteAllText creates or overwrites the chosen file.
                File.WriteAllText(filePath, schemaViewModel.Schema);	

                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
            }
            catch (Exception ex)
            {
                if (errorOccured)
                {
                    OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                }

                ErrorProvider.Instance.AddError(ex);
            }
        }

        private string EnsureValidFileName(string fileName)
        {
            // The caller's ?? fallback to an empty string keeps fileName non-null here.
            return string.Join(string.Empty, fileName.Split(Path.GetInvalidFileNameChars()));
        }
    }
}
