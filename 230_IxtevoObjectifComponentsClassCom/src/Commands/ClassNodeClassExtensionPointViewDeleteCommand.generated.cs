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
    /// Command for deleting a node or symbol of type "ClassNodeClassExtensionPoint"
    /// It is "pseudo"-generic by using the node class and a name. It can be used for all node classes in the model.
    /// Errors within the generic arguments with different node and dialog classes will be caught by the VM transformations.
    /// </summary>
    [CommandPosition(400)]
    public class ClassNodeClassExtensionPointViewDeleteCommand : DeleteViewCmd<ClassNodeClassExtensionPointViewModel>
    {
        /// <summary>
        /// Only forwards to the base choice of sync or async execution; kept as the override point
        /// for this node type.
        /// </summary>
        protected override bool GetExecuteAsync(ClassNodeClassExtensionPointViewModel contextViewModel)
        {
            // Do by default stored user settings...
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// No extra condition beyond the base check.
        /// </summary>
        public override bool CanExecute(ClassNodeClassExtensionPointViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ClassNodeClassExtensionPointViewModel contextViewModel, object contextView)
        {
            // The lookup result is cast to string, so the localisation service must return a
            // string for this key.
            string confirmCaption = (string)LocalizationService.Localize("ClassNodeClassExtensionPointViewDeleteCommand_ConfirmCaption");
            // A result starting with "@" is taken to mean the key was not resolved, and the
            // English fallback is used instead.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ClassNodeClassExtensionPointViewModel contextViewModel, object contextView)
        {
            // The localised text may contain a {0} placeholder, which is filled with the element
            // name below.
            string confirmQuestion = (string)LocalizationService.Localize("ClassNodeClassExtensionPointViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
            {
                // The fallback keeps the {0} placeholder so the format call below still receives
                // the name.
                confirmQuestion = "Are you sure you want to delete {0}?";
            }
            // If a localised text has a brace that is not a valid placeholder, string.Format
            // throws a FormatException.
            return string.Format(confirmQuestion, contextViewModel.Name);
        }

        public override void Execute(ClassNodeClassExtensionPointViewModel contextViewModel, object contextView)
        {
            // Confirmation and deletion are left entirely to the base command.
            base.Execute(contextViewModel, contextView);
        }
    }
}
