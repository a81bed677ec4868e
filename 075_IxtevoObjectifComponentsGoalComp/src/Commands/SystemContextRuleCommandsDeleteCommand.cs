/*
 * Deletes a SystemContextRule element. The base delete command runs the deletion, and this class
 * provides the confirmation texts and the element lookups. Each confirmation text is read from a
 * localization key, with a built-in English string used whenever the localized result starts with
 * '@'. The element's name, and its name together with its references, are resolved on the context
 * view model by DevianceContextEntityId. DeleteWithReferencesCheck returns true, so the base can
 * use the reference-aware lookup.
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
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
    [CommandPosition(200)]
    //--- Attribute Section ---
    //--- End of Attribute Section ---
    public class SystemContextRuleCommandsDeleteCommand : GenericDeleteViewCmd
    {
        #region Overrides of ViewModelCommand
        //--- Additional Code Section ---
        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // This is a pass-through, and the base rule alone sets the async mode.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc/>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // No extra condition is added, so availability is exactly what the base reports.
            return base.CanExecute(contextViewModel);
        }

        #endregion

        #region Overrides of DeleteViewModelCommand

        /// <inheritdoc />
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var confirmCaption = LocalizationService.Localize("SystemContextRuleCommandsDeleteCommand_ConfirmCaption");
            // A result starting with '@' becomes "Delete System Context Rule". Every other result
            // is used as the caption.
            return confirmCaption.StartsWith("@") ?  "Delete System Context Rule" : confirmCaption;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var confirmQuestion = LocalizationService.Localize("SystemContextRuleCommandsDeleteCommand_ConfirmQuestion");
            // The '@' check matches the caption's. Without it, the raw localized value would
            // appear as the question.
            return confirmQuestion.StartsWith("@") ? "Are you sure you want to delete the system context rule?" : confirmQuestion;
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc/>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The lookup uses DevianceContextEntityId. The bool tells the base whether a name was
            // found.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <inheritdoc />
        public override bool DeleteWithReferencesCheck => true;

        /// <inheritdoc />
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Name and references are fetched together. referenceNameWithStereoType lists what
            // refers to the element being deleted.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

        //--- End of Additional Code Section ---

        #endregion
    }
}
