/*
 * Lets the user create a new view group from the navigation bar dialog through a second view group
 * dialog. InitDialog gets that dialog's model from a service operation and presets its flags from
 * the navigation bar dialog's permissions. Execute shows the dialog and, only on confirmation,
 * creates the group in the private or public collection and copies the name, privacy and project
 * groups onto it. The dialog model is removed from the view model factory on both outcomes.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(position: 500)]
    public class NavigationBarDialogCreateViewGroupCommand : ViewModelCommand<NavigationBarDialogModel>
    {
        public override void Execute(
            NavigationBarDialogModel contextViewModel,
            object contextView)
        {
            var dialogModel = InitDialog(contextViewModel, contextView);

            if (ViewModelService.ViewService.ShowDialog(
                dialogModel,
                contextView))
            {
                // The dialog model is removed before the new group is built, just as in the cancel
                // branch, so it leaves the factory whichever button the user chose.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(
                    dialogModel);

                NavigationBarDialogViewGroupViewModel viewGroupItem = null;

                // The privacy chosen in the dialog decides both which collection receives the new
                // group and which count is used for its position.
                if (dialogModel.IsPrivate)
                {
                    viewGroupItem = contextViewModel.CreateItemInPrivateViewGroups();

                    // The position is the collection's Count minus one, read after the item was
                    // created. For example, a Count of 4 gives position 3.
                    viewGroupItem.Position = contextViewModel.PrivateViewGroups.Count - 1;
                }
                else
                {
                    viewGroupItem = contextViewModel.CreateItemInPublicViewGroups();

                    viewGroupItem.Position = contextViewModel.PublicViewGroups.Count - 1;
                }

                viewGroupItem.Name = dialogModel.Name;
                viewGroupItem.IsPrivate = dialogModel.IsPrivate;
                viewGroupItem.SetProjectGroups(dialogModel.ProjectGroups);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(
                    dialogModel);
            }
        }

        public override bool CanExecute(NavigationBarDialogModel contextViewModel)
        {
            if (contextViewModel is null)
            {
                return false;
            }

            // Either right alone is enough: the user may create view groups in general, or private
            // view groups are enabled.
            return contextViewModel.CanCreateViewGroup() || contextViewModel.ArePrivateViewGroupsEnabled;
        }

        protected string ModelServiceId => "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService";

        protected string OperationId => "QueryViewGroupDialog";

        public ViewGroupDialogModel InitDialog(
                NavigationBarDialogModel contextViewModel,
                object contextView)
        {
            var viewGroup = (ViewGroupDialogModel)ViewModelService.InitViewModelByExecuteOperation(
                ModelServiceId,
                OperationId,
                contextViewModel,
                Enumerable.Empty<ViewModel>());

            viewGroup.IsAdmin = contextViewModel.IsAdmin;
            // Both project group assignment and the choice of group kind depend on
            // CanCreateViewGroup, so users limited to private groups can change neither.
            viewGroup.IsProjectGroupAssignmentEnabled = contextViewModel.CanCreateViewGroup();
            viewGroup.CanEditGroupKind = contextViewModel.CanCreateViewGroup();
            viewGroup.CanCreatePrivateViewGroup = contextViewModel.ArePrivateViewGroupsEnabled;
            // A private group is preselected only when general creation is denied but private
            // groups are enabled. The inputs false and true give true, and every other pair gives
            // false.
            viewGroup.IsPrivate = !contextViewModel.CanCreateViewGroup()
                                  && contextViewModel.ArePrivateViewGroupsEnabled;

            return viewGroup;
        }
    }
}
