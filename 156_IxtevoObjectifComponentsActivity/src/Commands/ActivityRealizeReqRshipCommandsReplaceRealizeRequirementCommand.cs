/*
 * Opens a dialog for replacing a requirement realised by an activity, then sends a chosen set of
 * contained requirements to the ReplaceRealizeRequirement operation of the activity realise
 * service. QueryDialog cancels with a message when the requirement contains no other requirements.
 * Execute walks the contained-requirement tree, collects the qualifying entries into a field and
 * calls the base execution only when that list is non-empty. GetInputViewModels hands the same
 * field to the base class as the operation's input, so it depends on Execute having filled the
 * field first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityRealizeReqRshipCommandsReplaceRealizeRequirementCommand : GenericExecuteWithDialogCmd<ReplaceActivityRealizedRequirementDialogModel>
    {
        /// <summary>
        /// Rebuilt on each Execute call and read by GetInputViewModels, so it always holds the most
        /// recent run's selection.
        /// </summary>
        private IList<ReplaceReqContainedRequirementViewModel> requirementsForUpdate;

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityRealizeService"; }
        }
        protected override string OperationId
        { 
            get { return "ReplaceRealizeRequirement"; }
        }

        public override ReplaceActivityRealizedRequirementDialogModel QueryDialog(ViewModel contextViewModel)
        {
            var dialogModel = base.QueryDialog(contextViewModel);
            // With no contained requirements, the dialog is disposed before returning null, and
            // the message names the requirement instead.
            if (dialogModel.ContainedRequirements.Count == 0)
            {
                var message = string.Format(LocalizationService.Localize("ReplaceRealizeRequirementCommand_Msg_NoContainedRequirements"), dialogModel.RequirementName);
                OnDisposeDialog(dialogModel);
                OutputProvider.Instance.AddMessage(message);
                return null;
            }

            return dialogModel;
        }

        public override ViewModel Execute(ViewModel contextViewModel, ReplaceActivityRealizedRequirementDialogModel dialogModel, bool executeAsync)
        {
            requirementsForUpdate = new List<ReplaceReqContainedRequirementViewModel>();
            AddRequirementsForUpdate(dialogModel, requirementsForUpdate, dialogModel.ContainedRequirements);
            // When nothing qualifies, null is returned and the operation is never called.
            if (requirementsForUpdate.Count > 0)
            {
                return base.Execute(contextViewModel, dialogModel, executeAsync);
            }

            return null;
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel, ReplaceActivityRealizedRequirementDialogModel dialogModel)
        {
            return requirementsForUpdate;
        }

        /// <summary>
        /// Walks the tree depth-first and adds children before their parent, so a parent appears
        /// after its descendants in the list.
        /// </summary>
        private void AddRequirementsForUpdate(ReplaceActivityRealizedRequirementDialogModel dialogModel, IList<ReplaceReqContainedRequirementViewModel> requirementsForUpdate, IEnumerable<ReplaceReqContainedRequirementViewModel> requirements)
        {
            foreach (var requirement in requirements)
            {
                // A requirement without an EntityId is skipped together with its whole subtree,
                // because the recursion below is never reached.
                if (requirement.EntityId == null) continue;

                AddRequirementsForUpdate(dialogModel, requirementsForUpdate, requirement.ContainedRequirements);

                // Prevents a requirement that appears more than once in the tree from being added
                // twice.
                if (requirementsForUpdate.Contains(requirement)) continue;

                // A requirement is taken if it is selected in the dialog, or if its id matches an
                // already realised requirement with the version ignored.
                if (requirement.IsSelectedRequirement ||
                    dialogModel.ExistingRealizedRequirements.Any(req => req.RequirementId.EqualsIgnoreVersion(requirement.EntityId)))
                {
                    requirementsForUpdate.Add(requirement);
                }
            }
        }
    }
}
