using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Command for deleting a link of type "ClassDiagramClassExtendsRelationshipLink"
    /// It is "pseudo"-generic by using the node class and a name. It can be used for all link classes in the model.
    /// Errors within the generic arguments with different link and dialog classes will be caught by the VM transformations.
    /// </summary>
    [CommandPosition(1900)]
    public class ClassDiagramClassExtendsRelationshipLinkViewDeleteCommand : DeleteViewCmd<ClassDiagramClassExtendsRelationshipLinkViewModel>
    {
        /// <summary>
        /// Only forwards to the base choice of sync or async execution.
        /// </summary>
        protected override bool GetExecuteAsync(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel)
        {
            // Do by default stored user settings...
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// No extra condition beyond the base check.
        /// </summary>
        public override bool CanExecute(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, object contextView)
        {
            // The lookup result is cast to string, so the localisation service must return a
            // string for this key.
            string confirmCaption = (string)LocalizationService.Localize("ClassDiagramClassExtendsRelationshipLinkViewDeleteCommand_ConfirmCaption");
            // A result starting with "@" is taken to mean the key was not resolved, and the
            // English fallback is used instead.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = (string)LocalizationService.Localize("ClassDiagramClassExtendsRelationshipLinkViewDeleteCommand_ConfirmQuestion");
            // This question has no placeholder, so it is returned as is without formatting.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete this ClassExtendsRelationship?";
            }
            return confirmQuestion;
        }

        /// <summary>
        /// Overridden so that the relationship, not the link view model, is what gets deleted.
        /// </summary>
        public override void Execute(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, object contextView)
        {
            // Nothing is deleted if the user declines the confirmation.
            if (Confirm(contextViewModel, contextView))
            {
                bool executeAsync = GetExecuteAsync(contextViewModel);
                // The target is the ClassExtendsRelationship itself, so the model element is
                // removed and not only its symbol on the diagram.
                ViewModelService.DeleteViewModel(contextViewModel.ClassExtendsRelationship, executeAsync);
            }
        }

        /// <summary>
        /// This method is needed to avoid to use inherited default delete, which was not clear from the generated method
        /// given by RiA-FW.
        /// Use the default delete command for the ClassExtendsRelationship.
        /// </summary>
        /// <param name="contextViewModel">The context view model on which to execute the command.</param>
        /// <param name="executeAsync">Whether or not to execute the model operation of the transition.</param>
        public override void DeleteViewModel(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, bool executeAsync)
        {
            // Any caller of the base delete path is redirected to the relationship in the same way
            // as Execute.
            ViewModelService.DeleteViewModel(contextViewModel.ClassExtendsRelationship, executeAsync);
        }
    }
}
