/*
 * Adds a new pattern item to a navigation-bar dialog view group, following the same steps as the
 * command-item variant. Execute creates the dialog model with InitDialog and shows it. On
 * confirmation it places the item one past the highest existing position, or at 0 in an empty
 * group, and adds it through AddViewGroupPatternItem. CanExecute requires a private group or
 * permission to create a ViewGroupPatternItem member. The command sits at position 400 and needs
 * create access.
 */
using System.Linq;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.NavigationBarDialogViewGroupViewModel")]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class NavigationBarDialogViewGroupViewCommandsAddPatternToViewGroupCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A context of any other type ends the command without effect.
            if (!(contextViewModel is NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroup))
            {
                return;
            }

            ViewGroupPatternItemViewModel dialogModel = InitDialog(navigationBarDialogViewGroup);

            // Returning here on a false result means a cancelled dialog leaves the group
            // unchanged.
            if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView, navigationBarDialogViewGroup))
            {
                return;
            }

            // For example, existing positions 1 and 3 give the new item position 4, and no
            // ViewModel sub-elements give 0.
            if (!navigationBarDialogViewGroup.SubElements.OfType<ViewModel>().Any())
            {
                dialogModel.Position = 0;
            }
            else
            {
                dialogModel.Position = navigationBarDialogViewGroup.SubElements.OfType<ViewModel>()
                                                                   .Max(vm => ViewGroupViewModel.GetViewGroupItemPosition(vm)) + 1;
            }
            // The stereotype marks the model as a pattern item before the group receives it.
            dialogModel.StereoTypeHierarchy = "ViewGroupPatternItem";
            navigationBarDialogViewGroup.AddViewGroupPatternItem(dialogModel);
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroup))
            {
                return false;
            }
            // A private group allows adding even without create rights on the member type.
            return navigationBarDialogViewGroup.IsPrivate || navigationBarDialogViewGroup.CanCreateMember("ViewGroupPatternItem");
        }

        /// <summary>
        /// Initializes the dialog model for a new pattern item.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel of the current context.</param>
        public ViewGroupPatternItemViewModel InitDialog(NavigationBarDialogViewGroupViewModel contextViewModel)
        {
            var dialogModel = new ViewGroupPatternItemViewModel();
            dialogModel.InitNew(null, contextViewModel);
            // The pattern list is left null here, unlike the empty dictionary that the
            // command-item variant sets.
            dialogModel.AvailbleViewGroupPatterns = null;
            dialogModel.ValidateReferencedElement = true;
            return dialogModel;
        }
    }
}
