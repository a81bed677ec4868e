/*
 * Deletes a requirement reference through the generic delete command, supplying its own
 * confirmation texts and element-name lookup. Caption and question come from localization, with
 * fixed English fallbacks; the other overrides only defer to the base.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference")]
    [IsSessionContextIndependent]
    public class RequirementReferenceCommandsDeleteRequirementReferenceCommand : GenericDeleteViewCmd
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
            string caption = LocalizationService.Localize("RequirementReferenceCommandsDeleteRequirementReferenceCommand_ConfirmCaption");
            // A localized caption starting with "@" is replaced by the fixed English caption; any
            // other text is used as returned.
            if (caption.StartsWith("@"))
            {
                caption = "Delete Requirement Reference";
            }

            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("RequirementReferenceCommandsDeleteRequirementReferenceCommand_ConfirmQuestion");
            // The question follows the same "@" fallback rule, with its own English text.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the requirement reference?";
            }

            return question;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // The name comes from the extension lookup on DevianceContextEntityId, not on the view
            // model's own id; the bool result reports whether a name was found.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }
    }
}
