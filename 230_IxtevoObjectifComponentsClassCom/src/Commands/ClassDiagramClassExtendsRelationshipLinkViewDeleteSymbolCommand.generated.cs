using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Command for deleting a link of type "ClassDiagramClassExtendsRelationshipLink"
    /// It is "pseudo"-generic by using the node class and a name. It can be used for all link classes in the model.
    /// Errors within the generic arguments with different link and dialog classes will be caught by the VM transformations.
    /// </summary>
    [CommandPosition(2000)]
    public class ClassDiagramClassExtendsRelationshipLinkViewDeleteSymbolCommand : DeleteViewCmd<ClassDiagramClassExtendsRelationshipLinkViewModel>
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
            // The key differs from the delete command, so removing the symbol and deleting the
            // element can have different texts.
            string confirmCaption = (string)LocalizationService.Localize("ClassDiagramClassExtendsRelationshipLinkViewDeleteSymbolCommand_ConfirmCaption");
            // A result starting with "@" is taken to mean the key was not resolved, and the
            // English fallback is used instead.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Remove element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = (string)LocalizationService.Localize("ClassDiagramClassExtendsRelationshipLinkViewDeleteSymbolCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
            {
                // The fallback wording says "remove" rather than "delete", to separate this from
                // deleting the model element.
                confirmQuestion = "Are you sure you want to remove the ClassExtendsRelationship?";
            }
            return confirmQuestion;
        }

        public override void Execute(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, object contextView)
        {
            // Unlike the delete command, this leaves the base delete behaviour unchanged.
            base.Execute(contextViewModel, contextView);
        }
    }
}
