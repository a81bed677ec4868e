/*
 * Applies the pattern referenced by a query pattern item to that item's context element; this is
 * the item's default command. Execute builds context view models for the element and the pattern
 * and asks PatternService for the pattern settings dialog. The dialog is shown only when
 * ApplyPatternService cannot apply the pattern without it. CanExecute requires both ids and create
 * access on the context element. IsVisible hides the command whenever CanExecute fails.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1200)]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class QueryPatternItemViewApplyPatternCommand : ViewModelCommand<QueryPatternItemViewModel>
    {
        public override void Execute(QueryPatternItemViewModel contextViewModel, object contextView)
        {
            //Store selection of context element and pattern in appropriate contextViewModels.
            var contextElement = ViewModelExtension.InitContextViewModel<EntityContextViewModel>(contextViewModel.PatternContextElementId);
            var patternToApply = ViewModelExtension.InitContextViewModel<EntityContextViewModel>(contextViewModel.ReferencedPatternId);
            var applyPatternContextViewModel = PatternService.CreateContextViewModel(contextViewModel.PatternContextElementId);
            // The item itself is passed as the only pattern view model for the settings dialog.
            var patternViewModels = new List<ViewModel> { contextViewModel };
            var dialog = PatternService.QuerySettingDialog(applyPatternContextViewModel, patternViewModels, patternToApply);

            // When the pattern can be applied without asking, the dialog is never shown.
            if (ApplyPatternService.TryApplyPatternWithoutDialog(dialog))
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel);
        }

        public override bool CanExecute(QueryPatternItemViewModel contextViewModel)
        {
            if (contextViewModel == null
              || contextViewModel.PatternContextElementId == null
              || contextViewModel.ReferencedPatternId == null)
                return false;

            // The command's own attribute requires no right, but applying a pattern still needs
            // create access on the context element.
            if (!contextViewModel.PatternContextElementId.HasCreateAccessKind())
                return false;

            return base.CanExecute(contextViewModel);
        }

        public override bool IsVisible(QueryPatternItemViewModel contextViewModel)
        {
            return base.IsVisible(contextViewModel) && CanExecute(contextViewModel);
        }
    }
}
