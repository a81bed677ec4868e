/*
 * Edits a pattern item of a pattern view group. Execute copies the name, icon, pattern context
 * element and referenced pattern into a new view model bound to the same entity ids. It then loads
 * the patterns that can apply to that context element, turns on validation of the referenced
 * element and forces a validation pass before showing the dialog. On confirmation the five values
 * are written back onto the original item, which is then passed to UpdateViewModel; cancelling
 * leaves it unchanged. CanExecute only checks the context type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(300)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupPatternItemViewModel")]
    [CommandRequiredAccessRight(AccessKind.None)]

    public class ViewGroupPatternItemViewCommandsExtensionEditPatternViewGroupPatternCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            var viewGroupPatternViewModel = contextViewModel as ViewGroupPatternItemViewModel;
            if (viewGroupPatternViewModel == null)
                return;

            var groupPatternItemViewModel = new ViewGroupPatternItemViewModel();
            groupPatternItemViewModel.Init(viewGroupPatternViewModel.EntityId, viewGroupPatternViewModel.OwnerEntityId);
            groupPatternItemViewModel.Name = viewGroupPatternViewModel.Name;
            groupPatternItemViewModel.Icon = viewGroupPatternViewModel.Icon;
            groupPatternItemViewModel.PatternContextElementId = viewGroupPatternViewModel.PatternContextElementId;
            // The element name goes through SetPatternContextElementName, both here and on
            // write-back, rather than a plain property assignment.
            groupPatternItemViewModel.SetPatternContextElementName(viewGroupPatternViewModel.PatternContextElementName);
            groupPatternItemViewModel.ReferencedPatternId = viewGroupPatternViewModel.ReferencedPatternId;

            // GetAllPatternsForContext takes a context view model, here built for the chosen
            // element with a null second argument, and returns the patterns offered in the dialog.
            var contextElement = new EntityContextViewModel();
            contextElement.Init(groupPatternItemViewModel.PatternContextElementId, null);
            groupPatternItemViewModel.AvailbleViewGroupPatterns = ApplyPatternService.GetAllPatternsForContext(contextElement);

            // This runs after all fields and the pattern list are set, so the forced validation
            // sees the final state of the copy.
            groupPatternItemViewModel.ValidateReferencedElement = true;
            groupPatternItemViewModel.ForceValidation();

            // Read-only comes only from write access on the copy.
            groupPatternItemViewModel.IsReadOnly = !groupPatternItemViewModel.HasWriteAccessKind;

            if (ViewModelService.ViewService.ShowDialog(groupPatternItemViewModel, contextView, contextViewModel))
            {
                viewGroupPatternViewModel.Name = groupPatternItemViewModel.Name;
                viewGroupPatternViewModel.Icon = groupPatternItemViewModel.Icon;
                viewGroupPatternViewModel.PatternContextElementId = groupPatternItemViewModel.PatternContextElementId;
                viewGroupPatternViewModel.SetPatternContextElementName(groupPatternItemViewModel.PatternContextElementName);
                viewGroupPatternViewModel.ReferencedPatternId = groupPatternItemViewModel.ReferencedPatternId;
                // Called once, after all five values are written back.
                ViewModelService.UpdateViewModel(viewGroupPatternViewModel);
            }
        }


        public override bool CanExecute(ViewModel contextViewModel)
        {
            return contextViewModel is ViewGroupPatternItemViewModel;
        }
    }
}
