/*
 * Implements the default edit command for package diagrams. Execute queries the diagram's dialog
 * model, shows it modally, removes it from the view model factory once it closes, and on
 * confirmation writes the changes back through UpdateViewModelAndQueryResult. If the dialog asks
 * for it, the diagram window is then opened in a document pane. Execute does not call the base
 * Execute, so the factory cleanup and the open-diagram step live only here.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command <see cref="PackageDiagramCommandsEditCommand"/>, which edits an existing <see cref="IPackageDiagram"/>.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [DefaultCommand]
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
    public class PackageDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<PackageDiagramDialogModel>
    {
        /// <inheritdoc cref="IProceedCommandUpdateViewWithDialog{TContextViewModel}.IsViewModelCommandRedirected"/>       
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // The context view model decides from the target entity id and the modifier keys
            // whether another command should take over; that command is returned through
            // redirectionCommand.
            return contextViewModel.IsViewModelCommandRedirected(this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        ///<inheritdoc cref="UpdateViewWithDialogCmd{TContextViewModel,TDialogViewModel}.GetExecuteAsync"/>  
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PackageDiagramDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command <see cref="PackageDiagramCommandsEditCommand"/>.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog is queried for DevianceContextEntityId, the entity the command targets,
            // at DialogModelQueryDepth, rather than built from the context view model.
            PackageDiagramDialogModel dialogViewModel = ViewModelService.QueryViewModel<PackageDiagramDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
            // Without write access the dialog is still shown, but read-only.
            dialogViewModel.IsReadOnly = !dialogViewModel.HasWriteAccessKind;

            // Blocks until the dialog closes; true means the user confirmed.
            bool applyDialog = ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView);

            // Removed from the factory before the confirm check, so a cancelled dialog does not
            // stay registered either; the instance is still used below to carry the edited values.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogViewModel);
            if (applyDialog)
            {
                // The base decides whether the update runs asynchronously, and that flag is passed
                // straight into the update call.
                bool asyncExecution = GetExecuteAsync(contextViewModel, dialogViewModel);
                ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, dialogViewModel, asyncExecution);

                // OpenDiagram is a choice on the dialog; when it is set, the edited diagram opens
                // in a document pane right after the update is issued.
                if (dialogViewModel.OpenDiagram)
                {
                    // The window model is queried with depth 1, using the dialog view model as the
                    // source of the entity to open.
                    PackageDiagramWindowModel diagramViewModel = ViewModelService.QueryViewModel<PackageDiagramWindowModel>(dialogViewModel, 1);
                    WpfViewService.PaneService.OpenInDocumentContentHost(diagramViewModel);
                }
            }
        }
    }
}
