/*
 * Deletes a Specification entity through the generic delete command, with a references check and
 * confirmation texts. The caption and question fall back to fixed English text when the localized
 * string starts with "@". Element names and references are resolved from DevianceContextEntityId.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")]
    public class SpecificationCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// This and the overrides of CanExecute and Execute only forward to the base class.
        /// </summary>
        protected override bool GetExecuteAsync(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            string confirmCaption =  LocalizationService.Localize("SpecificationCommandsDeleteCommand_ConfirmCaption");

            // A localized result beginning with "@" is replaced by the fixed caption.
            // GetConfirmQuestion follows the same rule.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete Specification";
            }

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("SpecificationCommandsDeleteCommand_ConfirmQuestion");

            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete the specification?";
            }

            return confirmQuestion;
        }

        public override void Execute(RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The name is looked up for the entity in DevianceContextEntityId, not for the context
        /// view model itself.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always true, so the base delete uses TryGetElementNameAndReferences rather than the
        /// name-only lookup.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
