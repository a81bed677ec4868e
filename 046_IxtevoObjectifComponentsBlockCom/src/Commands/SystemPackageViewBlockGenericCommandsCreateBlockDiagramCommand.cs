/*
 * Creates a BlockDiagram from a package and, if the user asks for it, opens its diagram window.
 * Execute runs these steps in order: InitDialog builds the dialog model, ShowDialog collects
 * input, the model is removed from the factory, and InsertViewModelAndQueryResult creates the
 * element. Only after that is the BlockDiagramWindowModel queried and opened in the document host.
 * Cancelling hands the dialog to OnCancelDialog. CanExecute requires the base check, create access
 * on the context entity, and workspace permission for BlockDiagram or its sub-stereotypes.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#pragma warning disable
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(200)]
    [GenericeCommandForEntityType(Id="Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes(TypeNames="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    public class SystemPackageViewBlockGenericCommandsCreateBlockDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<BlockDiagramDialogModel, BlockDiagramWindowModel>, IGenericConfigurableCommand 
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(
                contextViewModel, DevianceContextEntityId, "BlockDiagram", areModifierKeysPressed, out redirectionCommand);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Create the diagram dialog model
            var diagramDialogModel = InitDialog(contextViewModel);

            // Check if the dialog model could be created
            if (diagramDialogModel == null)
            {
                // No dialog could be built, so nothing is shown and no element is created.
                return;
            }

            // execute the dialog and create the diagram file
            var result = ViewModelService.ViewService.ShowDialog(diagramDialogModel, contextView);
            if (result)
            {
                // Avoiding name collisions to be able to create new instance of dialog
                ViewModelFactory.RemoveViewModelInstanceFromFactory(diagramDialogModel);
                
                // Create element
                var createdBlockDiagramDialogModel = ViewModelService.InsertViewModelAndQueryResult<BlockDiagramDialogModel>(diagramDialogModel);
                // Proceeding needs both a created element and the OpenDiagram flag. CanProceed
                // reads the original dialog model, not the one returned by the insert.
                if (createdBlockDiagramDialogModel != null && CanProceed(contextViewModel, diagramDialogModel))
                {
                    // The window model is looked up from the created dialog model. A null result
                    // is tolerated, because ShowViewToProceed then opens nothing.
                    var defaultDiagramWindowModel = ViewModelService.QueryViewModel<BlockDiagramWindowModel>(createdBlockDiagramDialogModel, 1);
                    ShowViewToProceed(defaultDiagramWindowModel);
                }
            }
            else
            {
                // Operation canceled
                OnCancelDialog(diagramDialogModel);
            }
        }
        
        /// <summary>
        /// Opens the window as a document through the pane service and ignores a null window.
        /// </summary>
        protected override void ShowViewToProceed(BlockDiagramWindowModel viewModelToProceed)
        {
            if (viewModelToProceed != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
            }
        }
        
        /// <summary>
        /// The choice to open the new diagram is taken from the dialog's OpenDiagram flag, whatever
        /// the context view model is.
        /// </summary>
        public override bool CanProceed(ViewModel contextViewModel, BlockDiagramDialogModel dialogModel)
        {
            return dialogModel.OpenDiagram;
        }

        public override bool CanExecute(ViewModel contextViewModel) {

            return base.CanExecute(contextViewModel) && (contextViewModel != null) && (contextViewModel.EntityId.HasCreateAccessKind() && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", null));
        }
    }
}
