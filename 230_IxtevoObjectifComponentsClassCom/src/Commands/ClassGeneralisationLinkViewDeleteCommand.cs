/*
 * A delete command for generalisation links on class diagrams. It asks for confirmation with
 * localized texts, falling back to English when the lookup yields a value starting with "@", and
 * then deletes the generalisation view model that the link refers to through ViewModelService.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1900)]
    public class ClassGeneralisationLinkViewDeleteCommand : DeleteViewCmd<ClassGeneralisationLinkViewModel>
    {
        protected override string GetConfirmCaption(ClassGeneralisationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassGeneralisationLinkViewDeleteCommand_ConfirmCaption");

            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ClassGeneralisationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassGeneralisationLinkViewDeleteCommand_ConfirmQuestion");

            if (result.StartsWith("@"))
            {
                result = "Are you sure you want to delete {0}?";
            }

            // The fallback's {0} is filled with the generalisation's Name, so Vehicle gives "Are
            // you sure you want to delete Vehicle?".
            return string.Format(result, contextViewModel.Generalisation.Name);
        }

        public override bool CanExecute(ClassGeneralisationLinkViewModel contextViewModel)
        {
            // No condition of its own beyond DeleteViewCmd's.
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(ClassGeneralisationLinkViewModel contextViewModel, object contextView)
        {
            // Declining the confirmation ends the command; otherwise GetExecuteAsync decides
            // whether the deletion runs asynchronously.
            if (Confirm(contextViewModel, contextView))
            {
                bool executeAsync = GetExecuteAsync(contextViewModel);
                ViewModelService.DeleteViewModel(contextViewModel.Generalisation, executeAsync);
            }
        }

        public override void DeleteViewModel(ClassGeneralisationLinkViewModel contextViewModel, bool executeAsync)
        {
            // Targets the Generalisation view model, matching the path taken in Execute.
            ViewModelService.DeleteViewModel(contextViewModel.Generalisation, executeAsync);
        }
    }
}
