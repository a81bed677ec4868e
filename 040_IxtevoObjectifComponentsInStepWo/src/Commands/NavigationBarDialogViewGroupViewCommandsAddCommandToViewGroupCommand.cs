/*
 * Adds a new command item to a navigation-bar dialog view group. Execute builds an empty item
 * model with InitDialog and shows it as a modal dialog. If the user confirms, it gives the item a
 * position after the group's existing items and hands it to the group. CanExecute allows the
 * command only when the group is private or can create a ViewGroupCommandItem member. The
 * attributes bind the command to the NavigationBarDialogViewGroupViewModel context, place it at
 * position 300 and require create access.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.NavigationBarDialogViewGroupViewModel")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class NavigationBarDialogViewGroupViewCommandsAddCommandToViewGroupCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Any other context view model makes the command a silent no-op.
            if (!(contextViewModel is NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroup))
            {
                return;
            }

            ViewGroupCommandItemViewModel dialogModel = InitDialog(navigationBarDialogViewGroup);

            // A cancelled dialog returns false, and nothing is added to the group.
            if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView, navigationBarDialogViewGroup))
            {
                return;
            }

            // An empty group starts numbering at 0. Otherwise the new item goes one past the
            // highest current position, so positions 0, 2 and 5 give 6. Only sub-elements that are
            // ViewModel instances count.
            if (!navigationBarDialogViewGroup.SubElements.OfType<ViewModel>().Any())
            {
                dialogModel.Position = 0;
            }
            else
            {
                dialogModel.Position = navigationBarDialogViewGroup.SubElements.OfType<ViewModel>()
                                                                   .Max(vm => ViewGroupViewModel.GetViewGroupItemPosition(vm)) + 1;
            }
            // The stereotype is set only after the dialog has been confirmed, just before the item
            // is added to the group.
            dialogModel.StereoTypeHierarchy = "ViewGroupCommandItem";
            navigationBarDialogViewGroup.AddViewGroupCommandItem(dialogModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroup))
            {
                return false;
            }

            // Private groups skip the member-creation check entirely.
            return navigationBarDialogViewGroup.IsPrivate || navigationBarDialogViewGroup.CanCreateMember("ViewGroupCommandItem");
        }

        /// <summary>
        /// Initializes the dialog model for a new command item.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel of the current context.</param>
        public ViewGroupCommandItemViewModel InitDialog(NavigationBarDialogViewGroupViewModel contextViewModel)
        {
            var dialogModel = new ViewGroupCommandItemViewModel();
            dialogModel.InitNew(null, contextViewModel);
            // The command dictionary starts empty rather than null.
            dialogModel.AvailableViewGroupCommands = new System.Collections.Generic.Dictionary<string, ConfigurableCommandInfo>();
            dialogModel.ValidateReferencedElement = true;
            return dialogModel;
        }
    }
}
