/*
 * Default command for specification entities. It shows the SpecificationPaneModel reached through
 * the base command in the document area and shows nothing when that pane model is null.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Command to open a specification in the document area
    /// </summary>
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
    [CommandPosition(800)]
    public class SpecificationCommandsOpenCommand : GenericProceedToNextViewCmd<SpecificationPaneModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Adds nothing to the base behaviour. Where the resulting pane appears is decided by
            // the ShowView override below.
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc />
        protected override void ShowView(SpecificationPaneModel viewModelToShow)
        {
            // A null pane model is skipped rather than opened.
            if (viewModelToShow != null)
            {
                PaneService.OpenInDocumentContentHost(viewModelToShow, true, true, false);
            }
        }
    }
}
