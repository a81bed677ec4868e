/*
 * Declares diagram export and printing: rendering to a bitmap or the clipboard, printer settings
 * on a dialog model, printing or previewing, and events reporting print progress and outcome.
 */
using System.Windows.Media.Imaging;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services
{
	public interface IDiagramExportService
	{
		void CopyPrinterConfigurationToDialogModel(PrintDiagramDialogModel dialogModel);

		void ShowPrinterPropertiesDialog(PrintDiagramDialogModel dialogModel);
		void RenderDiagramToClipboard(DiagramViewModel diagramViewModel);

		BitmapSource RenderDiagram(DiagramViewModel diagramViewModel, bool limitToMaxSize);

		void PrintDiagram(PrintDiagramDialogModel printDialog);

		/// <summary>
		/// Returns a plain object, so callers must cast to whatever preview type the implementation
		/// builds.
		/// </summary>
		object PrintDiagramPreview(PrintDiagramDialogModel printDialog);

		event PrintProgressChangedEventHandler PrintProgressChanged;

		event PrintingCompletedEventHandler PrintingCompleted;

		event PrintingCanceledEventHandler PrintingCanceled;
	}
}
