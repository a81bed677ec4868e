/*
 * Deletes a use case reference through the generic delete command. It supplies a confirmation
 * caption and question from localization, falling back to fixed English text. Element names are
 * looked up through ViewModelExtension using DevianceContextEntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference")]
    public class UseCaseReferenceCommandsDeleteUseCaseReferenceCommand : GenericDeleteViewCmd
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
            var confirmCaption = LocalizationService.Localize("UseCaseReferenceCommandsDeleteUseCaseReferenceCommand_ConfirmCaption");
            // A localized result beginning with "@" is replaced by the fixed English caption. For
            // example, "@Key" becomes "Delete Use Case Reference".
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete Use Case Reference";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var confirmQuestion = LocalizationService.Localize("UseCaseReferenceCommandsDeleteUseCaseReferenceCommand_ConfirmQuestion");
            // Uses the same "@" test as the caption, with its own English fallback question.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete the use case reference?";
            }
            return confirmQuestion;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Resolves the name using DevianceContextEntityId and returns whether a name was
            // found; elementName carries it out.
            return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
        }
    }
}
