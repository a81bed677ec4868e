/*
 * Deletes a Stakeholder element: the base delete command carries out the run, and this class
 * supplies the texts and element data it asks for. The confirmation caption and the question each
 * come from their own localization key. A fixed English text replaces the localized value whenever
 * that value begins with '@'. The element's name and references are looked up on the context view
 * model by DevianceContextEntityId. DeleteWithReferencesCheck returns true, which turns on the
 * reference-aware path in the base.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    ///     Implementation of <see cref="IViewModelCommand" /> which provides the command
    ///     for deleting the model element represented by the <see cref="IViewModelCommand.DevianceContextEntityId">ContextEntityId</see>.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandPosition(200)]
    //--- Attribute Section ---
    //--- End of Attribute Section ---
    public class StakeholderCommandsDeleteCommand : GenericDeleteViewCmd
    {
        #region Overrides of ViewModelCommand
        //--- Additional Code Section ---
        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // This is a pass-through, so the base alone decides whether the delete runs
            // asynchronously.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        #endregion

        #region Overrides of DeleteViewModelCommand

        /// <inheritdoc />
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var confirmCaption = LocalizationService.Localize("StakeholderCommandsDeleteCommand_ConfirmCaption");
            // A localized value starting with '@' yields "Delete Stakeholder". Any other value is
            // returned unchanged.
            return confirmCaption.StartsWith("@") ? "Delete Stakeholder" : confirmCaption;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var confirmQuestion = LocalizationService.Localize("StakeholderCommandsDeleteCommand_ConfirmQuestion");
            // The same '@' rule as the caption applies here, with the English question as the
            // replacement.
            return confirmQuestion.StartsWith("@") ? "Are you sure you want to delete the stakeholder?" : confirmQuestion;
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc/>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name comes from DevianceContextEntityId, not from the view model's own element.
            // The bool return reports whether the lookup found a name.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <inheritdoc />
        public override bool DeleteWithReferencesCheck => true;

        /// <inheritdoc />
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Both out values are filled in one call. referenceNameWithStereoType receives the
            // references of the element named by DevianceContextEntityId.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

        //--- End of Additional Code Section ---

        #endregion
    }
}
