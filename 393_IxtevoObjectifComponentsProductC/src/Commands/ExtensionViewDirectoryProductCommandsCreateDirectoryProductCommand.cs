/*
 * Creates a directory product from an extension view through the base command's create-with-dialog
 * flow. First it asks the extension service whether a deployment package may be assigned to the
 * extension. When the service says no, the localized reason goes to the output as an error and no
 * dialog opens.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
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
    [CommandPosition(100)]
    public class ExtensionViewDirectoryProductCommandsCreateDirectoryProductCommand : CreateViewWithDialogCmd<ViewModel, DirectoryProductDialogViewModel, DirectoryProductViewModel>
    {
        public ExtensionViewDirectoryProductCommandsCreateDirectoryProductCommand()
            : base("AdditionalChildren")
        {
        }

        /// <summary>
        /// The check runs on every execution, before the base command starts.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            string message;
            if (!CanAssignExtensionDeploymentPackage(contextViewModel, out message))
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize(message).ToString());
                return;
            }

            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Returns the service's BooleanResult with its StringResult as the reason. When the
        /// operation returns no ResultViewModel, the answer is false with an empty reason.
        /// </summary>
        private bool CanAssignExtensionDeploymentPackage(ViewModel contextViewModel, out string reasonMessage)
        {
            var result = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService", "CanAssignExtensionDeploymentPackage", contextViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false, null) as ResultViewModel;
            reasonMessage = result != null ? result.StringResult : String.Empty;

            return result != null && result.BooleanResult;
        }
    }
}
