/*
 * The default command for MultiReview entities. It proceeds to a MultiReviewPaneModel through the
 * generic proceed-to-next-view base. It then opens that pane as document content through the WPF
 * pane service. A null pane model is ignored, so no pane opens.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview")]
    [DefaultCommand]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class MultiReviewCommandsOpenCommand : GenericProceedToNextViewCmd<MultiReviewPaneModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void ShowView(MultiReviewPaneModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }
            
            // The pane is hosted as document content, not shown as a dialog.
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }
    }
}
