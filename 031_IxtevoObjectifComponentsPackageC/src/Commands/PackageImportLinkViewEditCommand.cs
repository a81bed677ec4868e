using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Edit for ImportLinkViewModel
    /// </summary>
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    public class PackageImportLinkViewEditCommand : UpdateViewWithDialogCmd<PackageImportLinkViewModel, PackageImportDialogModel>
    {
        /// <summary>
        /// Determines if the edit of an import link is redirected to another object.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <param name="areModifierKeysPressed"> Indicates whether modifier keys are pressed (e.g. to open in a new window).</param>
        /// <param name="redirectionCommand">The resulting command which is used instead of this command.</param>
        /// <returns>True, if the command is redirected, otherwise false.</returns>
        public override bool IsViewModelCommandRedirected(PackageImportLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is decided by the entity id of the link's semantic element, so a null
            // semantic element throws here.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Determines whether the background update of the view after the edit is executed asynchronously
        /// </summary>
        /// <param name="contextViewModel">The ImportLinkViewModel context</param>
        /// <param name="inputViewModel">PackageImportDialogModel</param>
        /// <returns>The value of the base implementation</returns>
        protected override Boolean GetExecuteAsync(PackageImportLinkViewModel contextViewModel, PackageImportDialogModel inputViewModel)
        {
            // The override only forwards to the base implementation and changes no behaviour.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Opens the PackageImportDialogModel with edit rights and if edited with OK the 
        /// ImportLink will be updated with the result model. 
        /// </summary>
        /// <param name="contextViewModel">ImportLinkViewModel that the command was invoked it.</param>
        /// <param name="contextView">Null</param>
        public override void Execute(PackageImportLinkViewModel contextViewModel, Object contextView)
        {
            // The dialog is queried for the package import behind the link, not for the link view
            // model itself.
            var dialogModel = ViewModelService.QueryViewModel<PackageImportDialogModel>(contextViewModel.PackageImport);
            // Users without write access still get the dialog, but read-only, so they can view the
            // import.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
            // Both branches remove the dialog model from the factory so a later edit queries fresh
            // data instead of a cached model.
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                // Removal happens before the update, which then still receives the dialog model as
                // its input.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
                var executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
                // The context link is refreshed from the edited dialog only when the user
                // confirmed with OK.
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogModel, executeAsync);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
            }
        }
    }
}
