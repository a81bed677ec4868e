/*
 * Creates a RequirementsDiagram under a package through a modal dialog. If the user asked for it,
 * the new diagram is then opened in the document area. On confirmation the dialog model is removed
 * from the factory and inserted, and the created diagram view model is queried back. Its window
 * model is then fetched and passed to ShowViewToProceed. A cancelled dialog goes to
 * OnCancelDialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
    public class SystemPackageViewRequirementCommandsCreateRequirementsDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<
        RequirementsDiagramDialogModel, RequirementsDiagramWindowModel>, IGenericConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel,
            bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is keyed on the "RequirementsDiagram" type name together with
            // DevianceContextEntityId.
            bool result = contextViewModel.IsCreateViewModelCommandRedirected(DevianceContextEntityId, "RequirementsDiagram",
                                                                              areModifierKeysPressed, out redirectionCommand);
            return result;
        }

        public override RequirementsDiagramDialogModel InitDialog(ViewModel contextViewModel)
        {
            return base.InitDialog(contextViewModel);
        }

        public override void Execute( ViewModel contextViewModel, object contextView)
        {
            RequirementsDiagramDialogModel dialog = InitDialog(contextViewModel);
            // A null dialog means there is nothing to show, so the command ends without opening
            // anything.
            if (dialog == null) return;
            // The call is modal and blocks until the user closes the dialog. A true result means
            // the dialog was confirmed.
            bool result = ViewModelService.ViewService.ShowDialog(dialog, contextView);

            if (result == true)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true); //not needed anymore, because all data is transfered
                // The insert returns the created diagram view model, or null, in which case
                // nothing further is opened.
                var createdViewModel = ViewModelService.InsertViewModelAndQueryResult<RequirementsDiagramViewModel>(dialog);
                // CanProceed reads the dialog's OpenDiagram flag, so the diagram opens only when
                // the user chose to open it.
                if (createdViewModel != null && CanProceed(contextViewModel, dialog))
                {
                    var diagramWindowModel = ViewModelService.QueryViewModel<RequirementsDiagramWindowModel>(createdViewModel, 1);
                    ShowViewToProceed(diagramWindowModel);
                }
            }
            else
            {
                OnCancelDialog(dialog);
            }
        }

        protected override void ShowViewToProceed(RequirementsDiagramWindowModel viewModelToProceed)
        {
            if (viewModelToProceed != null)
            {
                // The window model is opened as a document in the content host and not as a
                // floating pane.
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
            }
        }

        public override bool CanProceed(ViewModel contextViewModel, RequirementsDiagramDialogModel dialogModel)
        {
            return dialogModel.OpenDiagram;
        }
    }
}
