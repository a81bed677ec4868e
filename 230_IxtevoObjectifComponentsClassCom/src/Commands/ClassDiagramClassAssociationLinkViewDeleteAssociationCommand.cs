/*
 * Two delete commands for association links on class diagrams, both built on DeleteViewCmd for
 * ClassDiagramClassAssociationLinkViewModel. The confirmation texts come from localization, with
 * English fallbacks used when the looked-up value begins with "@". The delete-association command
 * confirms, asks GetExecuteAsync whether to run asynchronously, and then deletes the association
 * view model that the link refers to. The delete-symbol command leaves the whole flow to
 * DeleteViewCmd and only supplies texts worded as removal.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(2000)]
    public class ClassDiagramClassAssociationLinkViewDeleteAssociationCommand : DeleteViewCmd<ClassDiagramClassAssociationLinkViewModel>
    {
        protected override string GetConfirmCaption(ClassDiagramClassAssociationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassDiagramClassAssociationLinkViewDeleteAssociationCommand_ConfirmCaption");

            if (result.StartsWith("@"))
            {
                result = "Delete element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ClassDiagramClassAssociationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassDiagramClassAssociationLinkViewDeleteAssociationCommand_ConfirmQuestion");

            if (result.StartsWith("@"))
            {
                // This fallback has no {0} placeholder, so the association name passed to
                // string.Format below appears only when a localized text contains one.
                result = "Are you sure you want to delete this ClassAssociation?";
            }

            return string.Format(result, contextViewModel.Association.AssociationName);
        }

        public override bool CanExecute(ClassDiagramClassAssociationLinkViewModel contextViewModel)
        {
            // No extra condition; the base check alone decides.
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(ClassDiagramClassAssociationLinkViewModel contextViewModel, object contextView)
        {
            // Confirm shows the caption and question built above, and a declined confirmation ends
            // the command without deleting anything.
            if (Confirm(contextViewModel, contextView))
            {
                bool executeAsync = GetExecuteAsync(contextViewModel);
                // The Association view model is deleted, not the link view model itself.
                ViewModelService.DeleteViewModel(contextViewModel.Association, executeAsync);
            }
        }

        public override void DeleteViewModel(ClassDiagramClassAssociationLinkViewModel contextViewModel, bool executeAsync)
        {
            // Same target as Execute, so both paths delete the association rather than the link
            // view model.
            ViewModelService.DeleteViewModel(contextViewModel.Association, executeAsync);
        }
    }

    [CommandPosition(1900)]
    public class ClassDiagramClassAssociationLinkViewDeleteSymbolCommand : DeleteViewCmd<ClassDiagramClassAssociationLinkViewModel>
    {
        protected override string GetConfirmCaption(ClassDiagramClassAssociationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassDiagramClassAssociationLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (result.StartsWith("@"))
            {
                result = "Remove element";
            }

            return result;
        }

        protected override string GetConfirmQuestion(ClassDiagramClassAssociationLinkViewModel contextViewModel, object contextView)
        {
            string result = LocalizationService.Localize("ClassDiagramClassAssociationLinkViewDeleteSymbolCommand_ConfirmQuestion");

            if (result.StartsWith("@"))
            {
                // Like the delete fallback, this text has no placeholder, so AssociationName is
                // shown only by localized texts that include {0}.
                result = "Are you sure you want to remove the ClassAssociation?";
            }

            return string.Format(result, contextViewModel.Association.AssociationName);
        }

        public override bool CanExecute(ClassDiagramClassAssociationLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        public override void Execute(ClassDiagramClassAssociationLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
