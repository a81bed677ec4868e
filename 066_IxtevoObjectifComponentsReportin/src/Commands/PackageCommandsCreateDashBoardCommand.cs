/*
 * Creates a dashboard inside a package through a modal dialog, inserts it, and can open it in a
 * document pane. Execute replaces the base flow. After a confirmed dialog, the new element is
 * inserted and queried back, and its window model is opened only when the dialog asks for it. A
 * cancelled dialog is handed to OnCancelDialog.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
    public class PackageCommandsCreateDashBoardCommand :
        GenericCreateViewWithDialogAndProceedCmd<DashBoardDialogModel, DashBoardWindowModel>, IGenericConfigurableCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialog = InitDialog(contextViewModel);
            if (dialog == null) return;
            // The dialog is removed from the factory only after OK; on cancel it goes to
            // OnCancelDialog instead.
            bool ok = ViewModelService.ViewService.ShowDialog(dialog, contextView);
            if (ok)
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialog, true);

                // If the insert returns null, no view is opened.
                var newChartElement = ViewModelService.InsertViewModelAndQueryResult<DashBoardViewModel>(dialog);

                if (newChartElement != null && CanProceed(contextViewModel, dialog))
                {
                    // The inserted element is queried again as a dashboard window model, which is
                    // the type the pane opens.
                    var viewModelToProceed =
                        ViewModelService.QueryViewModel<DashBoardWindowModel>(newChartElement, 1);
                    ShowViewToProceed(viewModelToProceed);
                }
            }
            else
            {
                OnCancelDialog(dialog);
            }
        }

        protected override void ShowViewToProceed(DashBoardWindowModel viewModelToProceed)
        {
            // A null window model from the query is skipped silently.
            if (viewModelToProceed != null)
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
        }

        public override bool CanProceed(ViewModel contextViewModel, DashBoardDialogModel dialogModel)
        {
            // Whether to proceed depends only on the dialog's OpenDiagram flag; the context is not
            // consulted.
            return dialogModel.OpenDiagram;
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Five checks must all pass: the base check, a non-null context, create access on the
            // context's entity id, and workspace-menu permission to create a dashboard or one of
            // its sub-stereotypes.
            return base.CanExecute(contextViewModel) && contextViewModel != null
                                                     && contextViewModel.EntityId.HasCreateAccessKind()
                                                     &&
                                                     ApplicationService.WorkspaceMenu
                                                         .HasAccessToCreateElementOfTypeOrSubStereoType(
                                                             "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard", null);
        }
    }

}
