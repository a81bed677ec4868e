/*
 * Imports a directory into an extension view through the import dialog, once the extension service
 * confirms that a deployment package may be assigned. A refusal writes the localized reason to the
 * output as an error and stops before the dialog is built.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ExtensionViewModel")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(200)]
    public class ExtensionViewDirectoryProductCommandsImportDirectoryProductCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            string message;
            if (!CanAssignExtensionDeploymentPackage(contextViewModel, out message))
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize(message).ToString());
                return;
            }

            // These presets are set before the dialog is shown, so the dialog opens with recursive
            // import on, empty directories off and root directory creation on.
            var importViewModel = ViewModelService.InitViewModel<ImportDirectoryProductDialogViewModel>(contextViewModel);
            importViewModel.Recursive = true;
            importViewModel.EmptyDirectories = false;
            importViewModel.CreateRootDirectory = true;
            ViewModelService.ViewService.ShowDialog(importViewModel, contextView);
        }

        /// <summary>
        /// This is the same check the create command makes: false with an empty reason when no
        /// ResultViewModel comes back, otherwise the service's BooleanResult and StringResult.
        /// </summary>
        private bool CanAssignExtensionDeploymentPackage(ViewModel contextViewModel, out string reasonMessage)
        {
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService", "CanAssignExtensionDeploymentPackage", contextViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false, null) as ResultViewModel;
            reasonMessage = result != null ? result.StringResult : String.Empty;

            return result != null && result.BooleanResult;
        }
    }
}
