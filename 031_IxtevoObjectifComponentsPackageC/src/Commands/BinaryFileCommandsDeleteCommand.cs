/*
 * Defines the delete command that the command system offers for BinaryFile entities, at command
 * position 200. The GenericDeleteViewCmd base class runs the deletion flow. This class supplies
 * the confirmation caption and question, each read from localization with a built-in English
 * fallback. It also resolves the element name from DevianceContextEntityId. The other overrides
 * only call the base, so async mode, availability and execution stay exactly as the base class
 * defines them.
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
    /// Implementation of Delete command for BinaryFile in given folder.
    ///
    /// [Created by "CommandsModelDesigner", can be modified]
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType(typeof(BinaryFile))]
    public class BinaryFileCommandsDeleteCommand : GenericDeleteViewCmd
    {       
        /// <summary>
        /// Returns the base decision unchanged; a fixed value here would override whether the
        /// deletion runs asynchronously.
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
            // The key is specific to this command; when localization returns text starting with
            // "@", the fixed English caption below replaces it, so that raw text never reaches the
            // dialog.
            string caption = LocalizationService.Localize("BinaryFileCommandsDeleteCommand_ConfirmCaption");
            if(caption.StartsWith("@"))
            {
                caption = "Delete Binary File";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            // Same fallback rule as the caption: a localized result starting with "@" is swapped
            // for the English question.
            string question = LocalizationService.Localize("BinaryFileCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the binary file?";
            }
            return question;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Looks up the name of the element identified by DevianceContextEntityId through the
            // view model extension; the bool result reports whether a name was found, and
            // elementName carries it out.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }
    }
}
