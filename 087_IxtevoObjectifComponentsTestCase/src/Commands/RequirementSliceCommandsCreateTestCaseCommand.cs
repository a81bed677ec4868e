/*
 * Opens an editable test case dialog that is bound to a requirement slice. Execute queries the
 * dialog model from TestCaseSliceService, sets SliceId to the slice's entity id, and opens it in a
 * floating pane; any exception is passed to ErrorProvider. CanExecute also checks create rights on
 * the slice and in the workspace menu.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System.Collections.Generic;
using ConversationData = Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData;
using RiaFilter = Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(100), CommandRequiredAccessRight(AccessKind.Create), CommandContext("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementSliceViewModel")]
    public class RequirementSliceCommandsCreateTestCaseCommand : ExecuteCmd<ViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // The 'as' cast yields null if the service returns another type; the following
                // assignment then throws, and the catch reports the error.
                var testCaseViewModel =
                    ViewModelService.QueryViewModel(ModelServiceId, OperationId,
                        contextViewModel, new List<ViewModel>(), new List<RiaFilter.Filter>(), true) as TestCaseDialogModel;
                testCaseViewModel.SliceId = contextViewModel.EntityId;
                testCaseViewModel.IsReadOnly = false;
                // IsReadOnly is cleared before the pane opens, so the dialog starts editable.
                WpfViewService.PaneService.OpenFloatingPane(testCaseViewModel);
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Without a context, only the base check applies, and the access checks below are
            // skipped.
            if (contextViewModel == null)
                return base.CanExecute(contextViewModel);

            // Needs the base check, create access on the slice, and workspace rights to create
            // TestCase elements or a sub-stereotype of them.
            return base.CanExecute(contextViewModel) &&
                   contextViewModel.HasCreateAccessKind &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase", null);
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseSliceService";
        protected override string OperationId => "QueryTestCaseDialogForSliceAssignment";
    }
}
