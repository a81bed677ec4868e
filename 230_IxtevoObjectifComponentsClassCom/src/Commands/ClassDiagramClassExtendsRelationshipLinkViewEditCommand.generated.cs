using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Command for editing link of type "ClassDiagramClassExtendsRelationshipLink"
    /// It is "pseudo"-generic by using the node class and a name. It can be used for all link classes in the model.
    /// Errors within the generic arguments with different link and dialog classes will be caught by the VM transformations.
    /// </summary>
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ClassDiagramClassExtendsRelationshipLinkViewEditCommand : UpdateViewWithDialogCmd<ClassDiagramClassExtendsRelationshipLinkViewModel, ClassDiagramClassExtendsRelationshipLinkDialogModel>
    {
        /// <summary>
        /// Redirection is decided by the semantic element's id, not the link's own id, so a
        /// double-click on the link can open the underlying model element.
        /// </summary>
        public override bool IsViewModelCommandRedirected(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Only forwards to the base choice of sync or async execution.
        /// </summary>
        protected override bool GetExecuteAsync(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, ClassDiagramClassExtendsRelationshipLinkDialogModel inputViewModel)
        {
            // Do by default stored user settings...
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The base flow runs SetupDialog below before the dialog is shown.
        /// </summary>
        public override void Execute(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// This method is needed to handle a double-click on a diagram/package link decorator and redirect the command
        /// to its [semantic potentially] containing model element.
        /// For the other properties of the dialog model like Id or IsReadOnly we copy the
        /// content of the query back into the dialogModel.
        /// </summary>
        protected override void SetupDialog(ClassDiagramClassExtendsRelationshipLinkViewModel contextViewModel, ClassDiagramClassExtendsRelationshipLinkDialogModel dialogModel)
        {
            // The base setup must run first, because it fills the dialog model and its
            // SemanticElement, which are read below.
            base.SetupDialog(contextViewModel, dialogModel);

            // Without a semantic element there is nothing to protect, so the base read-only state
            // is left unchanged.
            if (dialogModel.SemanticElement == null)
            {
                return;
            }
            // Read-only is taken from write access on the semantic element, not on the link.
            dialogModel.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
            // The same flag is copied onto the semantic element so that its editors also block
            // changes.
            dialogModel.SemanticElement.IsReadOnly = dialogModel.IsReadOnly;
        }
    }
}
