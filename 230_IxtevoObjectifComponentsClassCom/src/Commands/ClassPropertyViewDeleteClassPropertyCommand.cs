/*
 * A delete command for class properties that customises only the confirmation texts and leaves
 * execution and availability to DeleteViewCmd. Localized texts starting with "@" are replaced by
 * English fallbacks.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(500)]
    public class ClassPropertyViewDeleteClassPropertyCommand : DeleteViewCmd<ClassPropertyViewModel>
    {
        protected override string GetConfirmCaption(ClassPropertyViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassPropertyViewDeleteClassPropertyCommand_ConfirmCaption");

            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ClassPropertyViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassPropertyViewDeleteClassPropertyCommand_ConfirmQuestion");

            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // Unlike the link delete commands, the name comes straight from the property view
            // model, so a property called Weight yields "Are you sure you want to delete Weight?".
            return string.Format(result, contextViewModel.Name);
        }

        public override void Execute(ClassPropertyViewModel contextViewModel, object contextView)
        {
            // The whole delete flow, including confirmation, is left to DeleteViewCmd.
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(ClassPropertyViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
    }
}
