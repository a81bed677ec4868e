/*
 * Opens an edit dialog for a pattern item of a navigation-bar dialog view group. InitDialog builds
 * a fresh dialog model with the item's entity ids and copies its name, icon, pattern context
 * element and referenced pattern. It then fills the pattern choice list from the patterns
 * available for that context element. After confirmation, Execute copies these editable fields
 * back onto the original item one by one. Read-only mode and CanExecute follow the same admin,
 * access and private-group rules as the command-item edit command.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupPatternItemViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ViewGroupPatternItemViewCommandsExtensionEditCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var itemViewModel = contextViewModel as ViewGroupPatternItemViewModel;
            if (itemViewModel is null)
            {
                return;
            }
            // fill the dialog with the needed members
            ViewGroupPatternItemViewModel dialogModel = InitDialog(itemViewModel);
            // Cancelling returns before any field is copied back.
            if (!ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel))
            {
                return;
            }

            // copy back the contents of the non-readonly members
            itemViewModel.Name = dialogModel.Name;
            itemViewModel.Icon = dialogModel.Icon;
            itemViewModel.PatternContextElementId = dialogModel.PatternContextElementId;
            // The context element name goes through its setter method, both here and in
            // InitDialog, rather than through a property assignment.
            itemViewModel.SetPatternContextElementName(dialogModel.PatternContextElementName);
            itemViewModel.ReferencedPatternId = dialogModel.ReferencedPatternId;
        }

        public ViewGroupPatternItemViewModel InitDialog(ViewGroupPatternItemViewModel viewGroupPatternItemViewModel)
        {
            var isAdmin = false;
            var parentViewGroupViewModel = viewGroupPatternItemViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            if (parentViewGroupViewModel != null)
            {
                isAdmin = parentViewGroupViewModel.IsAdmin;
            }

            // The dialog model is a separate instance. Only the ids given to Init and the fields
            // copied below carry over from the item, so edits stay off the item until Execute
            // copies them back.
            ViewGroupPatternItemViewModel dialogModel = new ViewGroupPatternItemViewModel();

            dialogModel.Init(viewGroupPatternItemViewModel.EntityId, viewGroupPatternItemViewModel.OwnerEntityId);
            dialogModel.Name = viewGroupPatternItemViewModel.Name;
            dialogModel.Icon = viewGroupPatternItemViewModel.Icon;
            dialogModel.PatternContextElementId = viewGroupPatternItemViewModel.PatternContextElementId;
            dialogModel.SetPatternContextElementName(viewGroupPatternItemViewModel.PatternContextElementName);
            dialogModel.ReferencedPatternId = viewGroupPatternItemViewModel.ReferencedPatternId;

            // A temporary entity context, built from the pattern context element id with null as
            // the second Init argument, is what the pattern service receives to list the patterns
            // for that element.
            var entityContextViewModel = new EntityContextViewModel();
            entityContextViewModel.Init(dialogModel.PatternContextElementId, null);
            dialogModel.AvailbleViewGroupPatterns = ApplyPatternService.GetAllPatternsForContext(entityContextViewModel);

            // Unlike the command-item edit, write access here is read from the new dialog model
            // rather than from the original item. The dialog is read-only only when no admin,
            // write or private-group grant applies.
            dialogModel.IsReadOnly = !isAdmin && !dialogModel.HasWriteAccessKind && !(parentViewGroupViewModel?.IsPrivate ?? false);
            return dialogModel;
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is ViewGroupPatternItemViewModel))
            {
                return false;
            }

            if (!(contextViewModel.ParentViewModel is NavigationBarDialogViewGroupViewModel parentViewGroupViewModel))
            {
                return false;
            }

            // The command appears only for items whose parent is a
            // NavigationBarDialogViewGroupViewModel, and then only with admin rights, read access
            // or a private group.
            return parentViewGroupViewModel.IsAdmin || contextViewModel.HasReadAccessKind || parentViewGroupViewModel.IsPrivate;
        }
    }
}
