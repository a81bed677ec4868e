/*
 * Defines the delete command for entities implementing IUninterpretedTextField, at command
 * position 200, on top of GenericDeleteViewCmd. The base class performs the deletion flow. This
 * class supplies the localized confirmation caption and question, with English text used whenever
 * localization returns a value starting with "@". It also supplies the element name resolved from
 * DevianceContextEntityId. The remaining overrides call the base unchanged, so async mode,
 * availability and execution follow the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;




namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Implementation of Delete command for UninterpretedTextField in given folder.
    ///
    /// [Created by "CommandsModelDesigner", can be modified]
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType(typeof(IUninterpretedTextField))]
    public class UninterpretedTextFieldCommandsDeleteCommand : GenericDeleteViewCmd
    {       
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Keeps the base choice of synchronous or asynchronous deletion.
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // Command-specific key; a localized result beginning with "@" is replaced by the
            // English caption below, so the dialog never shows that raw text.
            string caption = LocalizationService.Localize("UninterpretedTextFieldCommandsDeleteCommand_ConfirmCaption");
            if(caption.StartsWith("@"))
            {
                caption = "Delete Text Field";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // Same fallback rule: when the localized question begins with "@", the fixed English
            // question is returned instead.
            string question = LocalizationService.Localize("UninterpretedTextFieldCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the text field?";
            }
            return question;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Finds the name of the element identified by DevianceContextEntityId; true means
            // elementName holds a found name.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }
    }
}
