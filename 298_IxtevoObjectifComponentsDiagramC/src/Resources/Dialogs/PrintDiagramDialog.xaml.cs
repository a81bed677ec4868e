/*
 * A print dialog that hands its PrintDiagramDialogModel data context to DiagramService.Export and
 * mirrors the export's events in two dependency properties. Clicking print sets IsPrinting,
 * subscribes to the progress, completion and cancel events, and then starts the print. Progress
 * updates the page number, and completion or cancellation resets it to zero and clears IsPrinting.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Dialogs
{
    /// <summary>
    /// Interaction logic for PrintDiagramDialog.xaml
    /// </summary>
    public partial class PrintDiagramDialog : Window
    {
        /// <summary>
        /// Starts at 0 and returns to 0 when printing ends either way, so it reads zero whenever no
        /// print is running.
        /// </summary>
        public static readonly DependencyProperty PrintProgressPageNumberProperty =
            DependencyProperty.Register("PrintProgressPageNumber", typeof(int), typeof(PrintDiagramDialog),
                new UIPropertyMetadata(0));

        public int PrintProgressPageNumber
        {
            get => (int)GetValue(PrintProgressPageNumberProperty);
            set => SetValue(PrintProgressPageNumberProperty, value);
        }

        public static readonly DependencyProperty IsPrintingProperty =
            DependencyProperty.Register("IsPrinting", typeof(bool), typeof(PrintDiagramDialog),
                new UIPropertyMetadata(false));

        public bool IsPrinting
        {
            get => (bool)GetValue(IsPrintingProperty);
            set => SetValue(IsPrintingProperty, value);
        }

        public PrintDiagramDialog()
        {
            InitializeComponent();
        }

        private void PrintDiagram(object sender, RoutedEventArgs e)
        {
            // Does nothing when the data context is not a PrintDiagramDialogModel, so IsPrinting
            // stays false.
            if (!(DataContext is PrintDiagramDialogModel dialogModel))
                return;

            IsPrinting = true;
            // The handlers are attached before PrintDiagram is called, so events raised during
            // that call are not missed.
            DiagramService.Export.PrintProgressChanged += OnPrintProgressChanged;
            DiagramService.Export.PrintingCompleted    += OnPrintingCompleted;
            DiagramService.Export.PrintingCanceled     += OnPrintingCanceled;
            DiagramService.Export.PrintDiagram(dialogModel);
        }

        private void OnPrintingCanceled(object sender, IPrintingCanceledEventHandlerArgs args)
        {
            PrintProgressPageNumber = 0;
            IsPrinting = false;
        }

        private void OnPrintingCompleted(object sender, IPrintingCompletedEventHandlerArgs args)
        {
            PrintProgressPageNumber = 0;
            IsPrinting = false;
        }

        private void OnPrintProgressChanged(object sender, IPrintProgressChangedEventHandlerArgs args)
        {
            PrintProgressPageNumber = args.PageNumber;
        }
    }
}
