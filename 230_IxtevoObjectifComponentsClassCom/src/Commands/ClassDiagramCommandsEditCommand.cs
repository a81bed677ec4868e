/*
 * Edits a class diagram in a dialog through the generic update-with-dialog flow, and can then open
 * the diagram window. Execute clears _dialogModel and runs the base flow. UpdateDialogModel keeps
 * the dialog model it receives, so after base.Execute the field holds this run's model only if
 * UpdateDialogModel ran in between. When it did and OpenDiagram is set, the matching
 * ClassDiagramWindowModel is queried and opened in the document content host. SetupDialog makes
 * the dialog read-only for users without write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
	[DefaultCommand]
	[CommandPosition(100)]
	[CommandRequiredAccessRight(AccessKind.Read, AccessKind.Write)]
    public class ClassDiagramCommandsEditCommand : GenericUpdateViewWithDialogCmd<ClassDiagramDialogModel>
	{
		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed,
						out IViewModelCommand redirectionCommand)
		{
			// Redirection is decided by the shared extension, keyed by DevianceContextEntityId
			// rather than the context view model's own id.
			return contextViewModel.IsViewModelCommandRedirected(this.DevianceContextEntityId,
						areModifierKeysPressed, out redirectionCommand);
		}

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Reset first so a dialog model from an earlier run cannot trigger opening a diagram
            // in this one.
            _dialogModel = null;
            base.Execute(contextViewModel, contextView);

            // Stays null when UpdateDialogModel did not run during base.Execute, and then nothing
            // is opened.
            if (_dialogModel != null && _dialogModel.OpenDiagram)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(GetDiagramModel(_dialogModel));
            }
        }

        /// <summary>
        /// Keeps this run's dialog model so Execute can read its OpenDiagram choice.
        /// </summary>
        private ClassDiagramDialogModel _dialogModel; 

        public override void UpdateDialogModel(ViewModel contextViewModel, ClassDiagramDialogModel dialogModel, bool executeAsync)
        {
            base.UpdateDialogModel(contextViewModel, dialogModel, executeAsync);
            // Stored after the base call so the base handling finishes first; Execute reads this
            // reference once base.Execute returns.
            _dialogModel = dialogModel;
        }

        /// <summary>
        /// Public and static, so it depends only on the dialog model it is given and on
        /// ViewModelService.
        /// </summary>
        public static ClassDiagramWindowModel GetDiagramModel(ClassDiagramDialogModel dialogModel)
        {
            return ViewModelService.QueryViewModel<ClassDiagramWindowModel>(dialogModel);   
        }
        protected override void SetupDialog(ViewModel contextViewModel, ClassDiagramDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // Only ever switches read-only on. With write access, IsReadOnly keeps whatever the
            // base setup left.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
