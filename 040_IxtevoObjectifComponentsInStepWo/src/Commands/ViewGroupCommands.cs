/*
 * Defines commands that add and remove view groups and separator items in navigation bar dialog
 * groups and in pattern view groups. Each command first checks the type of the context view model
 * and, where needed, of its parent before acting. Removal either goes through the parent group's
 * own removal method or, after the user confirms, deletes the view model through the view model
 * service. Additions either run a named operation on the view group service or show a dialog built
 * by InitDialog and create a positioned child group from its results. When there is no active
 * project, permission checks fall back to the group's write access.
 */
using System.Linq;
using System.Linq.Expressions;

using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    /// <summary>
    /// Removes a separator item from its parent navigation bar dialog group; the attributes tie it
    /// to the separator item view model, give it position 100 and require write access.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupSeparatorItemViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ViewGroupSeparatorItemViewCommandsExtensionRemoveCommand : ViewModelCommand<ViewModel>
    {

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewGroupSeparatorItemViewModel viewGroupSeparatorItemViewModel = contextViewModel as ViewGroupSeparatorItemViewModel;
            NavigationBarDialogViewGroupViewModel navigationBarDialogViewGroupViewModel = contextViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            // The context must be a separator item and its parent a navigation bar dialog group;
            // if either cast fails, nothing happens.
            if (viewGroupSeparatorItemViewModel != null && navigationBarDialogViewGroupViewModel != null)
            {
                navigationBarDialogViewGroupViewModel.RemoveItemFromChildViewGroupSeparatorItems(viewGroupSeparatorItemViewModel);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is ViewGroupSeparatorItemViewModel))
            {
                return false;
            }
            NavigationBarDialogViewGroupViewModel viewGroup = contextViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroup == null)
            {
                return false;
            }
            // Without an active project, only the parent group's write access decides.
            if (Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject() == null)
            {
                return viewGroup.HasWriteAccessKind;
            }

            // Within a project, admins and holders of delete access on the item may remove it;
            // otherwise only items of private groups may be removed. For example, a non-admin
            // without delete access in a public group gets false.
            if (viewGroup.IsAdmin || contextViewModel.HasDeleteAccessKind)
            {
                return true;
            }
            else
            {
                return viewGroup.IsPrivate;
            }
        }
    }

    /// <summary>
    /// Adds a separator to a pattern view group by running the AddViewGroupSeparator operation of
    /// the view group service, with no input or result view models.
    /// </summary>
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PatternViewGroupViewAddViewGroupSeparatorCommand : ViewModelCommand<PatternViewGroupViewModel>
    {
        public override void Execute(PatternViewGroupViewModel contextViewModel, object contextView)
        {
            if (contextViewModel == null)
            {
                return;
            }
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService", "AddViewGroupSeparator", contextViewModel, inputViewModel: null, resultViewModels: null);
        }
    }

    /// <summary>
    /// Deletes a separator item from a pattern view group after the user confirms, using a
    /// localized caption and a question that has the item's name filled into its format
    /// placeholder.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupSeparatorItemViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ViewGroupSeparatorItemViewCommandsExtensionRemovePatternViewGroupSeparatorCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewGroupSeparatorItemViewModel viewGroupSeparatorItemViewModel = contextViewModel as ViewGroupSeparatorItemViewModel;
            PatternViewGroupViewModel patternViewGroupViewModel = contextViewModel.ParentViewModel as PatternViewGroupViewModel;

            string msg = string.Format(
                Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmQuestion").ToString(),
                viewGroupSeparatorItemViewModel.Name);

            string msgCaption = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("ViewGroupRemovePatternViewGroup_ConfirmCaption").ToString();
            // Because of short-circuit evaluation, the confirmation is shown only when both casts
            // succeed, and deletion happens only when the user confirms.
            if (viewGroupSeparatorItemViewModel != null && patternViewGroupViewModel != null && ViewModelService.ViewService.Confirm(msg, msgCaption, contextView))
            {
                ViewModelService.DeleteViewModel(contextViewModel);
            }

        }
    }

    /// <summary>
    /// Adds a child group under a navigation bar dialog group via a dialog; the attribute requires
    /// no access right, so CanExecute alone gates it.
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.NavigationBarDialogViewGroupViewModel")]
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class NavigationBarDialogViewGroupViewCommandsAddViewGroupToViewGroupCommand : ViewModelCommand<ViewModel>
    {
        protected string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService";
            }
        }

        protected string OperationId
        {
            get
            {
                return "QueryViewGroupDialog";
            }
        }

        /// <summary>
        /// Builds the dialog model by running QueryViewGroupDialog on the view group service with
        /// the context, then copies the parent's permissions into it.
        /// </summary>
        public ViewGroupDialogModel InitDialog(NavigationBarDialogViewGroupViewModel viewGroupViewModel, ViewModel contextViewModel)
        {
            ViewGroupDialogModel viewGroupDialog = ((ViewGroupDialogModel)ViewModelService.InitViewModelByExecuteOperation(ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>()));
            viewGroupDialog.IsAdmin = viewGroupViewModel.IsAdmin;
            // Project group assignment is offered only if the parent may create ViewGroup members
            // and its public group commands are not disabled.
            viewGroupDialog.IsProjectGroupAssignmentEnabled = viewGroupViewModel.CanCreateMember("ViewGroup") && !viewGroupViewModel.ArePublicGroupCommandsDisabled;
            viewGroupDialog.CanEditGroupKind = !viewGroupViewModel.IsPrivate;
            viewGroupDialog.CanCreatePrivateViewGroup = false;
            // The new group is marked private when the parent is private or cannot create
            // ViewGroup members.
            viewGroupDialog.IsPrivate = viewGroupViewModel.IsPrivate || !viewGroupViewModel.CanCreateMember("ViewGroup");
            return viewGroupDialog;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            NavigationBarDialogViewGroupViewModel viewGroupViewModel = contextViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroupViewModel == null)
            {
                return;
            }
            ViewGroupDialogModel viewGroupDialog = InitDialog(viewGroupViewModel, contextViewModel);
            bool? dialogResult = ViewModelService.ViewService.ShowDialog(viewGroupDialog, contextView);
            if (dialogResult == true)
            {
                // The dialog instance is removed from the factory on both outcomes; on OK its
                // Name, IsPrivate and ProjectGroups are still read afterwards.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialog, true);
                NavigationBarDialogViewGroupViewModel viewGroup = new NavigationBarDialogViewGroupViewModel();
                viewGroup.InitNew(null, viewGroupViewModel);
                // Position is 0 when there are no view model sub elements, otherwise one past the
                // highest item position; positions 0, 3 and 5 give 6.
                if (!viewGroupViewModel.SubElements.OfType<ViewModel>().Any())
                {
                    viewGroup.Position = 0;
                }
                else
                {
                    viewGroup.Position = viewGroupViewModel.SubElements.OfType<ViewModel>().Max(vm => ViewGroupViewModel.GetViewGroupItemPosition(vm)) + 1;
                }
                viewGroup.IsAdmin = viewGroupViewModel.IsAdmin;
                viewGroup.Name = viewGroupDialog.Name;
                viewGroup.IsPrivate = viewGroupDialog.IsPrivate;
                viewGroup.ArePublicGroupCommandsDisabled = viewGroupViewModel.ArePublicGroupCommandsDisabled;
                // A private parent passes its own project groups to the child; otherwise the
                // groups chosen in the dialog are used.
                if (viewGroupViewModel.IsPrivate)
                {
                    viewGroup.SetProjectGroups(viewGroupViewModel.ProjectGroups);
                }
                else
                {
                    viewGroup.SetProjectGroups(viewGroupDialog.ProjectGroups);
                }
                viewGroupViewModel.AddChildViewGroup(viewGroup);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewGroupDialog, true);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            NavigationBarDialogViewGroupViewModel viewGroup = contextViewModel as NavigationBarDialogViewGroupViewModel;
            if (viewGroup == null)
            {
                return false;
            }
            // Without an active project, write access decides; inside a project, permission to
            // create a ViewGroup member does.
            if (Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService.GetActiveProject() == null)
            {
                return viewGroup.HasWriteAccessKind;
            }
            return viewGroup.CanCreateMember("ViewGroup");
        }
    }

    /// <summary>
    /// Adds a child group to a pattern view group through the generic dialog-based creation base
    /// command, passing the name ChildViewGroups to its constructor.
    /// </summary>
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class PatternViewGroupViewAddViewGroupCommand : CreateViewWithDialogCmd<PatternViewGroupViewModel, PatternViewGroupDialogModel, PatternViewGroupViewModel>
    {
        public PatternViewGroupViewAddViewGroupCommand()
            : base("ChildViewGroups")
        {

        }
    }
}
