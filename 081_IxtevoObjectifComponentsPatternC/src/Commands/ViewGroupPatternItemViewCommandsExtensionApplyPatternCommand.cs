/*
 * Serves as the default command for a pattern item in a view group and applies the item's
 * referenced pattern to its pattern context element. Execute builds context view models for the
 * context element and the pattern, then asks PatternService for a settings dialog model.
 * ApplyPatternService first tries to apply the pattern without showing that dialog, and only if
 * that fails is the dialog shown. CanExecute and IsVisible rule out items under a
 * PatternViewGroupViewModel parent, items lacking either id, and context elements without create
 * access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupPatternItemViewModel")]
    [DefaultCommand]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.None)]
    public class ViewGroupPatternItemViewCommandsExtensionApplyPatternCommand : ViewModelCommand<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // View models of any other type are ignored.
            if (!(contextViewModel is ViewGroupPatternItemViewModel viewGroupPatternItemViewModel))
            {
                return;
            }

            _ = viewGroupPatternItemViewModel.PatternContextElementId.InitContextViewModel<EntityContextViewModel>();
            var patternToApplyContextViewModel = viewGroupPatternItemViewModel.ReferencedPatternId.InitContextViewModel<EntityContextViewModel>();
            var patternContext = PatternService.CreateContextViewModel(viewGroupPatternItemViewModel.PatternContextElementId);
            var editElementOfTypes = new List<ViewModel> { contextViewModel };
            // The settings dialog receives the invoking view model as the only element to edit,
            // and null as the last argument.
            var patternSettingsDialogModel = PatternService.QuerySettingDialog(patternContext, editElementOfTypes, patternToApplyContextViewModel, null);
            // When the pattern can be applied without user input, the dialog is never shown.
            if (ApplyPatternService.TryApplyPatternWithoutDialog(patternSettingsDialogModel))
            {
                return;
            }
            ViewModelService.ViewService.ShowDialog(patternSettingsDialogModel, contextView, contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Items whose parent is a PatternViewGroupViewModel, matched by type name rather than
            // by type, never get this command.
            if (contextViewModel is null
                || (contextViewModel.ParentViewModel != null && contextViewModel.ParentViewModel.GetType().Name == "PatternViewGroupViewModel"))
            {
                return false;
            }

            if (!(contextViewModel is ViewGroupPatternItemViewModel viewGroupPatternItemViewModel)
                || viewGroupPatternItemViewModel.PatternContextElementId == null
                || viewGroupPatternItemViewModel.ReferencedPatternId == null)
            {
                return false;
            }

            // Applying needs create access on the context element, even though the command itself
            // requires no access right.
            if (!viewGroupPatternItemViewModel.PatternContextElementId.HasCreateAccessKind())
            {
                return false;
            }

            return base.CanExecute(viewGroupPatternItemViewModel);
        }
        public override bool IsVisible(ViewModel contextViewModel)
        {
            // Visibility follows availability, so the command is hidden rather than shown disabled
            // whenever it cannot run.
            return base.IsVisible(contextViewModel) && CanExecute(contextViewModel);
        }
    }
}
