/*
 * Deletes a MultiReview entity through the generic delete command. It supplies a localized
 * confirmation caption and question, and replaces any localized text that starts with "@" by fixed
 * English text. It turns the reference check on and resolves the element name and its references
 * from the context view model, keyed on DevianceContextEntityId. Choosing async execution,
 * CanExecute and Execute are all left to the base class.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.MultiReview")]
    public class MultiReviewCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            string message = LocalizationService.Localize("MultiReviewCommandsDeleteCommand_ConfirmCaption");
            // A localized result starting with "@" is not shown. The English caption below is
            // returned in its place.
            if (message.StartsWith("@"))
            {
                message = "Delete Multireview";
            }
            
            return message;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string message = LocalizationService.Localize("MultiReviewCommandsDeleteCommand_ConfirmQuestion");
            // The same "@" rule as the caption: such a result falls back to the fixed English
            // question.
            if (message.StartsWith("@"))
            {
                message = "Are you sure you want to delete the multireview?";
            }
            
            return message;
        }

        /// <summary>
        /// Returning true opts into the reference check. The reference lookup below supplies the
        /// element name and its referencing elements for that check.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Both lookups key on DevianceContextEntityId, not on the view model's own entity id.
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
