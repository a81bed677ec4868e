/*
 * Deletes an enumeration value after a confirmation built from localized text, with English
 * fallbacks. Name lookups go through DevianceContextEntityId instead of the view model's own
 * entity. DeleteWithReferencesCheck returns true, which pairs with TryGetElementNameAndReferences
 * to supply the value's references. The remaining overrides defer to the base.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue")]
    
    public class EnumerationValueCommandsDeleteCommand : GenericDeleteViewCmd
    {
        /// <summary>
        /// Execution mode and availability are left entirely to the base class.
        /// </summary>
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
            string msgCaption = LocalizationService.Localize("EnumerationValueCommandsDeleteCommand_ConfirmCaption");
            // A localized result beginning with '@' is taken as an unresolved key and replaced by
            // the built-in caption.
            if (msgCaption.StartsWith("@")) 
                msgCaption = "Delete Enumeration Value";

            return msgCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string msgCaption = LocalizationService.Localize("EnumerationValueCommandsDeleteCommand_ConfirmQuestion");
            // Uses the same '@' fallback rule as the caption.
            if (msgCaption.StartsWith("@")) 
                msgCaption = "Are you sure you want to delete {0}?";

            // For a value named Red, the default gives "Are you sure you want to delete Red?". A
            // null name is formatted as an empty string, and localized text without {0} simply
            // omits the name.
            return string.Format(msgCaption, contextViewModel.TryGetName());
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <inheritdoc/>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Resolves the name against DevianceContextEntityId, not against the entity of
            // contextViewModel.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <inheritdoc/>
        public override bool DeleteWithReferencesCheck => true;

        /// <inheritdoc/>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel,
            out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Fills both the name and the list of references with their stereotypes for the same
            // DevianceContextEntityId.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
