using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Replaces a requirement through a dialog; requires change, export and create rights together.
    /// </summary>
    [CommandPosition(3000)]
    [GenericeCommandForEntityType(typeof(Requirement))]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read | AccessKind.Create)]
    public class RequirementCommandsReplaceRequirementCommand : GenericExecuteWithDialogCmd<ReplaceRequirementDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        protected override string OperationId => "ReplaceRequirement";

        public override void SetDevianceContextEntityId(ViewModel viewModel, EntityId devianceContextEntityId)
        {
            // On a RequirementReference the reference's own entity id replaces the given deviance
            // context.
            if (viewModel != null && viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == typeof(RequirementReference).FullName)
            {
                // This is an workaround to provide devianceContextEntityId of the Requirement in order of a correct working WorkspaceService.GetActiveOrCreateVirtualProject().
                // It is assumed that the current command is not executed on a newly not yet checked in Requirement. So it should be checked earlier guarded with an exception if the Requirement is not yet checked in.
                devianceContextEntityId = viewModel.EntityId;
            }

            base.SetDevianceContextEntityId(viewModel, devianceContextEntityId);
        }

        public override ReplaceRequirementDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // Two empty lists are passed as the extra operation inputs.
            var replaceRequirementDialogModel = (ReplaceRequirementDialogModel) ViewModelService.ExecuteOperation(ModelServiceId, "QueryReplaceRequirementDialog", contextViewModel, DevianceContextEntityId, new List<ViewModel>(), new List<ViewModel>());

            // If setup fails, the dialog model is disposed before rethrowing so it does not stay
            // in the factory.
            try
            {
                SetupDialog(contextViewModel, replaceRequirementDialogModel);
                return replaceRequirementDialogModel;
            }
            catch
            {
                OnDisposeDialog(replaceRequirementDialogModel);
                throw;
            }
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            if (contextViewModel.EntityId == null)
            {
                // the command is added not on the Requirement but on the RequirementReference of an activity. So offer it anytime.
                return true;
            }

            // Hidden only on the activity realize relationship; every other entity type shows the
            // command.
            return contextViewModel.EntityId.EntityTypeId != typeof(ActivityRealizeReqRship).FullName;
        }
    }
}
