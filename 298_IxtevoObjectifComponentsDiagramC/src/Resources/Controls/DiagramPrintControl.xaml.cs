/*
 * Shows a print preview for a PrintDiagramDialogModel. A DataContext change or the update handler
 * sets the viewer's refreshing flag and queues UpdatePreview at Background priority on the
 * dispatcher. UpdatePreview asks DiagramService.Export for the preview document and swaps it into
 * the viewer. It then limits pages across, fits the view and clears the refreshing flag. The
 * printer-properties handler passes the model to the same service.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using System.Windows.Documents;
using System.ComponentModel;
using System.Printing;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.DiagramPreviewDocumentViewer;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Controls
{
    public partial class DiagramPrintControl : INotifyPropertyChanged
    {
        public DiagramPrintControl()
        {
            InitializeComponent();
            // Subscribing in the constructor means the first DataContext assignment already
            // triggers a preview build.
            DataContextChanged += OnDataContextChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        /// <summary>
        /// Returns silently unless the sender is this control and its DataContext is a
        /// PrintDiagramDialogModel.
        /// </summary>
        static void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var diagramPrintUserControl = sender as DiagramPrintControl;
            if (diagramPrintUserControl == null)
            {
                return;
            }

            var printDialog = diagramPrintUserControl.DataContext as PrintDiagramDialogModel;
            if (printDialog == null)
            {
                return;
            }

            // Print preview is about to take a while to update
            diagramPrintUserControl.PrintPreviewDocumentViewer.IsRefreshing = true;

            // Background priority runs below rendering, so the refreshing state can be drawn
            // before the export work starts.
            var updatePreviewDelegate = new UpdatePreviewDelegate(((DiagramPrintControl)sender).UpdatePreview);
            ((DiagramPrintControl)sender).Dispatcher.BeginInvoke(updatePreviewDelegate, DispatcherPriority.Background, printDialog);
        }

        /// <summary>
        /// Same queued path as a DataContext change, but it reads this control's own DataContext
        /// rather than the sender's.
        /// </summary>
        void OnUpdatePreview(object sender, RoutedEventArgs e)
        {
            var printDialog = DataContext as PrintDiagramDialogModel;
            if (printDialog == null)
            {
                return;
            }

            // Because the print preview takes a while we set this flag to true to show the user that it is updating
            PrintPreviewDocumentViewer.IsRefreshing = true;
            var updatePreviewDelegate = new DiagramPrintControl.UpdatePreviewDelegate(UpdatePreview);
            Dispatcher.BeginInvoke(updatePreviewDelegate, DispatcherPriority.Background, printDialog);
        }

        public delegate void UpdatePreviewDelegate(PrintDiagramDialogModel model);

        void UpdatePreview(PrintDiagramDialogModel printDialog)
        {
            // So the preview only gets updated one time at the end.
            printDialog.IsPreviewUpdatePending = false;
            var fixedDocument = DiagramService.Export.PrintDiagramPreview(printDialog);

            // Clearing first makes the next assignment register as a change even if the same
            // document object comes back. If the result is not an IDocumentPaginatorSource, the
            // cast yields null and the viewer stays empty.
            PrintPreviewDocumentViewer.Document = null;
            PrintPreviewDocumentViewer.Document = fixedDocument as IDocumentPaginatorSource;

            // update zoom toggle to restrict max pages across to number of pages
            PrintPreviewDocumentViewer.MaxPagesAcross = Math.Max(1, printDialog.NumberOfPageColumns);

            //resize the preview
            PrintPreviewDocumentViewer.FitPreviewToScrollViewer(printDialog.NumberOfPageRows, printDialog.NumberOfPageColumns, printDialog.IsPortraitOrientation);
            // Cleared only after the document is set and fitted, so the refreshing state covers
            // the whole update.
            PrintPreviewDocumentViewer.IsRefreshing = false;
        }

        void OnShowPrinterProperties(object sender, RoutedEventArgs e)
        {
            // Reads the DataContext of the element that raised the event, not this control's.
            var printDialog = ((FrameworkElement)sender).DataContext as PrintDiagramDialogModel;
            if (printDialog == null)
            {
                return;
            }

            DiagramService.Export.ShowPrinterPropertiesDialog(printDialog);
        }
    }
}
