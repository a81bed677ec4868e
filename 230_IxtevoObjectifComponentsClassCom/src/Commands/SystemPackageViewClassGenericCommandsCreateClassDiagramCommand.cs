/*
 * Creates a class diagram under a package through a dialog and can open the new diagram at once.
 * Execute shows the dialog. On confirmation it removes the dialog model from the view model
 * factory and inserts it; if the inserted result exists and the user chose to open the diagram, it
 * queries the matching window model and opens it in the document content host. A cancelled dialog
 * is passed to OnCancelDialog.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="SystemPackageViewClassGenericCommandsCreateClassDiagramCommand" />
    /// </summary>
    [CommandPosition(0)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    public class SystemPackageViewClassGenericCommandsCreateClassDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<ClassDiagramDialogModel, ClassDiagramWindowModel>, IGenericConfigurableCommand
    {
        /// <summary>
        /// The IsViewModelCommandRedirected
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="areModifierKeysPressed">The areModifierKeysPressed<see cref="bool"/></param>
        /// <param name="redirectionCommand">The redirectionCommand<see cref="IViewModelCommand"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool IsViewModelCommandRedirected(
            ViewModel contextViewModel,
            bool areModifierKeysPressed,
            out IViewModelCommand redirectionCommand)
        {
            // The context view model decides redirection for creating the ClassDiagram type name
            // under the deviating context entity.
            return contextViewModel.IsCreateViewModelCommandRedirected(
                DevianceContextEntityId,
                nameof(ClassDiagram),
                areModifierKeysPressed,
                out redirectionCommand);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = InitDialog(contextViewModel);
            // Without a dialog model there is nothing to show, so the command ends with no effect.
            if (dialogModel == null)
            {
                return;
            }

            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                // The inserted model is queried back; a null result skips the proceed step.
                ClassDiagramDialogModel insertedDialogModel = ViewModelService.InsertViewModelAndQueryResult<ClassDiagramDialogModel>(dialogModel);
                // CanProceed reads the flag on the dialog model the user filled in, not on the
                // queried result.
                if (insertedDialogModel != null && CanProceed(contextViewModel, dialogModel))
                {
                    // The window model is queried for the inserted dialog model at depth one.
                    ClassDiagramWindowModel elementToShow = ViewModelService.QueryViewModel<ClassDiagramWindowModel>(insertedDialogModel, 1);

                    ShowViewToProceed(elementToShow);
                }
            }
            else
            {
                // Cancellation goes to OnCancelDialog and nothing is inserted.
                OnCancelDialog(dialogModel);
            }
        }

        /// <summary>
        /// The ShowViewToProceed
        /// </summary>
        /// <param name="viewModelToProceed">The viewModelToProceed<see cref="ClassDiagramWindowModel"/></param>
        protected override void ShowViewToProceed(ClassDiagramWindowModel viewModelToProceed)
        {
            // A null window model, for instance when the query finds nothing, is simply not shown.
            if (viewModelToProceed != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
            }
        }

        /// <summary>
        /// The CanProceed
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="dialogModel">The dialogModel<see cref="ClassDiagramDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool CanProceed(ViewModel contextViewModel, ClassDiagramDialogModel dialogModel)
        {
            // Whether to proceed depends only on the dialog's OpenDiagram choice.
            return dialogModel.OpenDiagram;
        }
    }
}
