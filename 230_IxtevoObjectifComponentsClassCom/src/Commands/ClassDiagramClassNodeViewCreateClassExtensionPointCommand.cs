/*
 * Opens a dialog for creating a class extension point on a class-diagram class node, at menu
 * position 600. The command is visible and runnable only when the workspace menu's cache holds a
 * stereotype for the ClassExtensionPoint entity type. Execute initialises the dialog model with
 * the node as context and its semantic element id, then shows it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPosition(600)]
	public class ClassDiagramClassNodeViewCreateClassExtensionPointCommand : CreateViewWithDialogCmd<ClassDiagramClassNodeViewModel, ClassExtensionPointDialogModel, ClassNodeClassExtensionPointViewModel>
	{
		public ClassDiagramClassNodeViewCreateClassExtensionPointCommand()
			: base("ClassExtensionPoints")
		{
		}

		protected override bool GetExecuteAsync(ClassDiagramClassNodeViewModel contextViewModel, ClassExtensionPointDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ClassDiagramClassNodeViewModel contextViewModel, object contextView)
		{
			ClassExtensionPointDialogModel classExtensionPointDialogModel = ViewModelService.InitViewModel<ClassExtensionPointDialogModel>(contextViewModel, contextViewModel.SemanticElementId, DialogModelQueryDepth);
			// The dialog's return value is discarded, and no update call follows here.
			ViewModelService.ViewService.ShowDialog(classExtensionPointDialogModel, contextView);
		}

		public override bool IsVisible(ClassDiagramClassNodeViewModel contextViewModel)
		{
			// Because visibility follows CanExecute, the entry is hidden whenever it could not
			// run.
			return this.CanExecute(contextViewModel);
		}

		public override bool CanExecute(ClassDiagramClassNodeViewModel contextViewModel)
		{
			IWorkspaceMenu workspaceMenu = ApplicationService.WorkspaceMenu;
			string typeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.ClassExtensionPoint";
			// If there is no workspace menu, ?. yields null, which also makes the command
			// unavailable.
			return workspaceMenu?.GetStereotypeByObjectifTypeFromCache(typeName) != null;
		}
	}
}
