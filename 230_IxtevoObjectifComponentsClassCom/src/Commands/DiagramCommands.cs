using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Command ClassDiagramWindowPrintCommand.
	/// </summary>
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ClassDiagramWindowPrintCommand : ViewModelCommand<ClassDiagramWindowModel>
	{
		#region Public Methods

		/// <summary>
		/// Executes the command directly.
		/// </summary>
		/// <param name="contextViewModel">The context viewModel</param>
		/// <param name="contextView">UI-Element, von dem ausgehend die Form bestimmt wird, mit der benachrichtigende Dialoge erscheinen</param>
		public override void Execute(ClassDiagramWindowModel contextViewModel, object contextView)
		{
			// The view model is assigned before InitNew, and the printer configuration is copied
			// in after it, so the dialog opens already filled in.
			PrintDiagramDialogModel printDialogModel = new PrintDiagramDialogModel();
			printDialogModel.DiagramViewModel = contextViewModel;
			printDialogModel.InitNew(null);
			DiagramService.Export.CopyPrinterConfigurationToDialogModel(printDialogModel);
			ViewModelService.ViewService.ShowDialog(printDialogModel, contextView);
		}

		#endregion
	}

	/// <summary>
	/// Command ClassDiagramWindowCopyAsPictureCommand.
	/// </summary>
	[CommandPosition(400)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ClassDiagramWindowCopyAsPictureCommand : ViewModelCommand<ClassDiagramWindowModel>
	{
		#region Public Methods

		/// <summary>
		/// Executes the command directly.
		/// </summary>
		/// <param name="contextViewModel">The context viewModel</param>
		/// <param name="contextView">UI-Element, von dem ausgehend die Form bestimmt wird, mit der benachrichtigende Dialoge erscheinen</param>
		public override void Execute(ClassDiagramWindowModel contextViewModel, object contextView)
		{
			// Renders the diagram straight to the clipboard, with no dialog and no model change,
			// which is why read access is enough.
			DiagramService.Export.RenderDiagramToClipboard(contextViewModel);
		}

		#endregion
	}
}
