/*
 * Edits a generalisation link between classes in a dialog through the update-with-dialog flow.
 * Redirection is keyed by the link's semantic element's EntityId. GetExecuteAsync and Execute only
 * forward to the base. SetupDialog lets the semantic element's write access decide whether the
 * dialog and the element are read-only.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{	
	[CommandPositionAttribute(2300)]
	[CommandRequiredAccessRight(AccessKind.Read, AccessKind.Write)]
	public class ClassGeneralisationLinkViewEditCommand :
			UpdateViewWithDialogCmd<ClassGeneralisationLinkViewModel, ClassGeneralisationLinkDialogModel>
	{
        public override bool IsViewModelCommandRedirected(ClassGeneralisationLinkViewModel contextViewModel,
				bool areModifierKeysPressed, out Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand redirectionCommand)
		{
			// Reads contextViewModel.SemanticElement.EntityId directly, so a null context or a
			// null SemanticElement throws NullReferenceException here.
			return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId,
					areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ClassGeneralisationLinkViewModel contextViewModel,
				ClassGeneralisationLinkDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassGeneralisationLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override void SetupDialog(ClassGeneralisationLinkViewModel contextViewModel, ClassGeneralisationLinkDialogModel dialogModel)
		{
			base.SetupDialog(contextViewModel, dialogModel);

            // Without a semantic element, the read-only state is left exactly as the base setup
            // set it.
            if (dialogModel.SemanticElement == null)
                return;

            dialogModel.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
            // Copies the same flag onto the element, so the dialog and its semantic element agree.
            // With write access both become editable.
            dialogModel.SemanticElement.IsReadOnly = dialogModel.IsReadOnly;
		}
	}
}
