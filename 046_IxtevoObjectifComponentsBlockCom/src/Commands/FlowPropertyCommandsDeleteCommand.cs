/*
 * Deletes a flow property after confirmation. The caption and question come from localization,
 * with English fallbacks. The element name and its references are looked up through
 * DevianceContextEntityId so that the delete can run with a reference check.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Bound to FlowProperty entities at position 200.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
    [CommandPosition(200)]
    public class FlowPropertyCommandsDeleteCommand : GenericDeleteViewCmd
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
            string caption = LocalizationService.Localize("FlowPropertyCommandsDeleteCommand_ConfirmCaption");
            // A localized value that begins with "@" is treated as unresolved, so the English
            // caption is used instead.
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("FlowPropertyCommandsDeleteCommand_ConfirmQuestion");
            if (caption.StartsWith("@"))
            {
                caption = "Are you sure you want to delete {0}?";
            }
            // {0} is filled with the element's name, or with "FlowProperty" when TryGetName
            // returns null. For example, a view model named "Inflow" gives "Are you sure you want
            // to delete Inflow?" with the default text.
            return String.Format(caption, contextViewModel.TryGetName() ?? "FlowProperty");
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Both lookups pass DevianceContextEntityId along with the context view model.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Set to true so that the delete goes with a reference check. The name and reference list
        /// for that check are read by TryGetElementNameAndReferences.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;

        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
