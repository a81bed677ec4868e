/*
 * Deletes an activity by calling the project-plan service's "RemoveActivity" operation for the
 * activity's entity id, with confirmation and reference checking handled by the generic delete
 * base. The caption and question fall back to fixed English text when localization returns a value
 * starting with "@". DeleteViewModel finds any enclosing project-plan view model and adds it to
 * the refresh list unless it is already covered. It then runs the operation and, in a finally
 * block, tells the plan that its child view models changed. Element name and reference lookups are
 * both delegated to the context view model with DevianceContextEntityId.
 */
using System;


using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implements DeleteCommand for ActivityViewModel.
    /// </summary>
    [CommandPosition(1000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [IsSessionContextIndependent]
    public class ActivityCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// These are private constants, not overrides, and only DeleteViewModel passes them to
        /// ExecuteOperation.
        /// </summary>
        private const String ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";
        private const String OperationId = "RemoveActivity";

        /// <inheritdoc/>
        protected override string GetConfirmCaption(ViewModel contextViewModel, Object contextView)
        {
            String caption = LocalizationService.Localize("ActivityCommandsDeleteCommand_ConfirmCaption");
            // A value starting with "@" is treated as a missing translation, so the fixed caption
            // replaces it.
            if (caption.StartsWith("@")) // NEVER localize
                caption = "Delete Activity";
            return caption;
        }

        /// <inheritdoc/>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, Object contextView)
        {
            String question = LocalizationService.Localize("ActivityCommandsDeleteCommand_ConfirmQuestion");
            // Uses the same "@" fallback rule as the caption, here for the confirmation question.
            if (question.StartsWith("@")) // NEVER localize
                question = "Are you sure you want to delete the activity?";
            return question;
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, Object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc/>
        public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
        {
            var toRefresh = new System.Collections.Generic.List<ViewModel>();
            // if activity is inside project-plan, then collect the refresh of the project plan
            bool isAlreadyContained;
            // The plan view model may be null. isAlreadyContained tells whether the plan is
            // already covered by the refresh, and the plan is added to the list only when it is
            // not null and not covered. When neither case applies, toRefresh stays empty.
            var planViewModel = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(contextViewModel, out isAlreadyContained);
            if (planViewModel != null && !isAlreadyContained)
                toRefresh.Add(planViewModel);

            try
            {
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, this.DevianceContextEntityId, contextViewModel, toRefresh, GetExecuteAsync(contextViewModel), null);
            }
            finally
            {
                // This runs in finally, so the plan's children-changed notification fires whether
                // or not the removal throws. Any exception still propagates after the
                // notification.
                if (planViewModel != null)
                    ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(planViewModel);
            }
        }

        /// <inheritdoc/>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <inheritdoc/>
        public override bool DeleteWithReferencesCheck => true;

        /// <inheritdoc/>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out System.Collections.Generic.IList<Ixtevo.RiaFramework.RiaViewModel.ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Reports the element name and its references, which DeleteWithReferencesCheck above
            // turns on.
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
