/*
 * Opens a link item's Link through the application service's shell execution. The command is
 * enabled only for a non-null item that may be listed and whose link is not blank, and is shown
 * only when it is also enabled.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(700)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ViewGroupLinkItemViewOpenLinkCommand : ViewModelCommand<ViewGroupLinkItemViewModel>
    {
        public override void Execute(ViewGroupLinkItemViewModel contextViewModel, object contextView)
        {
            WpfViewService.ApplicationService.ShellExecute(contextViewModel.Link);
        }
        
        public override bool CanExecute(ViewGroupLinkItemViewModel contextViewModel)
        {
            // A null or whitespace-only link counts as blank; the null item check comes first so
            // the later checks never read a null reference.
            if (contextViewModel is null || !contextViewModel.HasAccessRightsToBeListed() || string.IsNullOrWhiteSpace(contextViewModel.Link))
            {
                return false;
            }

            return base.CanExecute(contextViewModel);
        }

        public override bool IsVisible(ViewGroupLinkItemViewModel contextViewModel)
        {
            return base.IsVisible(contextViewModel) && CanExecute(contextViewModel);
        }
    }
}
