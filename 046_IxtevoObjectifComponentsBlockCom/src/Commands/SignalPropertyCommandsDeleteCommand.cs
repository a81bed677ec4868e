/*
 * Deletes a signal property after a confirmation whose caption and question come from
 * localization, with fixed English fallbacks. The delete itself is done by the generic delete
 * command. This class supplies the texts and turns on the reference check. It also looks up the
 * element's name and referencing elements relative to DevianceContextEntityId.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty")]
    [CommandPosition(200)]
    public class SignalPropertyCommandsDeleteCommand : GenericDeleteViewCmd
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
            string tempCaption = LocalizationService.Localize("SignalPropertyCommandsDeleteCommand_ConfirmCaption");
            // A result starting with "@" is taken as an unresolved localization key, so the
            // English caption is used instead.
            if (tempCaption.StartsWith("@"))
            {
                tempCaption = "Delete element";
            }
            return tempCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string tempQuestion = LocalizationService.Localize("SignalPropertyCommandsDeleteCommand_ConfirmQuestion");
            // The same "@" rule applies here; the fallback question keeps a {0} placeholder for
            // the element name.
            if (tempQuestion.StartsWith("@"))
            {
                tempQuestion = "Are you sure you want to delete {0}?";
            }

            // If no name can be obtained, "SignalProperty" fills the placeholder, giving for
            // example "Are you sure you want to delete SignalProperty?".
            var modelName = contextViewModel.TryGetName() ?? "SignalProperty";
            
            return string.Format(tempQuestion, modelName);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name is resolved relative to DevianceContextEntityId rather than from the view
            // model alone.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always true, so a delete checks for referencing elements, whose names and stereotypes
        /// come from TryGetElementNameAndReferences.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName,
            out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, 
                out referenceNameWithStereoType);
        }

    }
}
