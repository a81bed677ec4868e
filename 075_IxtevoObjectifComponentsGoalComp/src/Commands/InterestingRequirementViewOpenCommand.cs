/*
 * Opens the requirement dialog for the element referenced by an interesting-requirement relation
 * as a floating pane. Init resolves RequirementDialogModel by an assembly-qualified type name at
 * run time, queries it for TargetElementId and sets IsReadOnly through reflection when that
 * property exists. Execute opens the pane unless one is already open for the model, and otherwise
 * shows a localized warning. CanExecute also rejects targets that are deleted revision stubs.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Displays the RequirementDialogModel of the requirement associated with the given (interesting) requirement relation
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Read)]
    [CommandPositionAttribute(1100)]
    public class InterestingRequirementViewOpenCommand : ViewModelCommand<InterestingRequirementViewModel>
    {
        public override void Execute(InterestingRequirementViewModel contextViewModel, Object contextView)
        {
            // The finally block resets the cursor even if Init or the pane service throws.
            ViewModelService.CursorService.StronglyOverrideCursor();
            try
            {
                ViewModel targetViewModel;
                targetViewModel = Init(contextViewModel, contextView);

                if (!WpfViewService.PaneService.IsPaneOpened(targetViewModel, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(targetViewModel);
                }
                else
                {
                    String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public ViewModel Init(InterestingRequirementViewModel contextViewModel, Object contextView)
        {
            // Type.GetType(string) returns null rather than throwing when the name can't be
            // resolved.
            ViewModel targetViewModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel,RequirementViewModels"),
                                                                        contextViewModel.TargetElementId);
            // Types without a public IsReadOnly property are returned unchanged.
            if (targetViewModel.GetType().GetProperty("IsReadOnly") != null)
            {
                targetViewModel.GetType().GetProperty("IsReadOnly").SetValue(targetViewModel, true);
            }
            return targetViewModel;
        }

        public override bool CanExecute(InterestingRequirementViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // A null id or any non-revision id passes; a RevisionEntityId passes only if
            // IsDeletedRevisionStub is false.
            return (contextViewModel.TargetElementId as RevisionEntityId) == null
                   || (!((RevisionEntityId)contextViewModel.TargetElementId).IsDeletedRevisionStub);

        }
    }
}
