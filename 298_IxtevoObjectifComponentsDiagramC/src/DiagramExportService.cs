/*
 * Turns a diagram view model into a bitmap, a clipboard image or printed pages, always through the
 * WPF view that the application holds as a resource keyed by the view model's type. The printer
 * part lists the local and connected print queues as printer view models and copies the user's
 * choices between the dialog model, the printer and a PrintTicket. Queue FullName is the key that
 * leads a selected printer back to its queue. Rendering measures the view without limits, scales
 * it if needed and draws it into a RenderTargetBitmap. Printing builds one FixedDocument of rows
 * by columns pages, each showing its tile of the diagram through a VisualBrush; the preview
 * returns that document, and PrintDiagram writes it asynchronously and relays the writer's events.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml
{
    /// <summary>
    /// Renders, copies and prints diagrams through their views (the view is the resource keyed by
    /// the diagram view model's type, as the view service finds it). The client installs it as
    /// DiagramService.Export at start.
    /// </summary>
    public class DiagramExportService : IDiagramExportService
    {
        /// <summary>
        /// WPF lays out in units of 1/96 inch; at 96 dpi one layout unit is one bitmap pixel.
        /// </summary>
        private const double DEFAULT_WPF_DPI = 96;

        /// <summary>
        /// The longest side, in pixels, of a bitmap rendered with limitToMaxSize.
        /// </summary>
        private const double MAX_BITMAP_SIDE = 8192;

        /// <summary>
        /// Raised from the XPS writer's progress callback in PrintDiagram, with the number the
        /// writer reports.
        /// </summary>
        public event PrintProgressChangedEventHandler PrintProgressChanged;

        public event PrintingCompletedEventHandler PrintingCompleted;

        /// <summary>
        /// Raised from WritingCompleted when it reports Cancelled, and from WritingCancelled.
        /// </summary>
        public event PrintingCanceledEventHandler PrintingCanceled;

        #region Printer configuration

        /// <summary>
        /// Lists the local and connected printers with their page sizes, resolution, orientation and
        /// colour capability, and selects the default printer.
        /// </summary>
        public void CopyPrinterConfigurationToDialogModel(PrintDiagramDialogModel dialogModel)
        {
            // Read before the enumeration so that each queue can be matched against it by
            // FullName; the null check below lets a machine without a default printer fall back to
            // the first listed printer.
            PrintQueue defaultQueue = LocalPrintServer.GetDefaultPrintQueue();
            PrintDiagramDialogPrinterViewModel defaultPrinter = null;

            var printServer = new LocalPrintServer();
            // Local covers printers installed on this machine and Connections covers network
            // printers the user has connected to.
            var queues = printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections });
            foreach (PrintQueue queue in queues)
            {
                PrintDiagramDialogPrinterViewModel printer = dialogModel.CreateItemInPrinters(true);
                CopyQueueToPrinter(queue, printer);

                if (defaultQueue != null && queue.FullName == defaultQueue.FullName)
                {
                    defaultPrinter = printer;
                }
            }

            // If no queue matched the default, the first listed printer is selected; with no
            // printers at all SelectedPrinter becomes null, which ShowPrinterPropertiesDialog
            // checks for.
            dialogModel.SelectedPrinter = defaultPrinter ?? dialogModel.Printers.FirstOrDefault();
        }

        private static void CopyQueueToPrinter(PrintQueue queue, PrintDiagramDialogPrinterViewModel printer)
        {
            // A queue without a default ticket gets an empty one, so the capability query still
            // works; its PageResolution and PageMediaSize are then null, which leads to the 600
            // dpi fallback and to the first page size being selected.
            PrintTicket ticket = queue.DefaultPrintTicket ?? new PrintTicket();
            PrintCapabilities capabilities = queue.GetPrintCapabilities(ticket);

            printer.Name = queue.Name;
            printer.FullName = queue.FullName;
            printer.Description = queue.Description;
            printer.State = queue.QueueStatus.ToString();
            printer.PrinterType = queue.QueueDriver?.Name;
            printer.Location = queue.Location;
            printer.Comment = queue.Comment;
            printer.ResolutionX = ticket.PageResolution?.X ?? 600;
            printer.ResolutionY = ticket.PageResolution?.Y ?? 600;
            // Anything that is not a landscape orientation, including an unspecified one, counts
            // as portrait.
            printer.IsPortraitOrientation = ticket.PageOrientation != PageOrientation.Landscape && ticket.PageOrientation != PageOrientation.ReverseLandscape;
            printer.HasColorCapabilities = capabilities.OutputColorCapability.Contains(OutputColor.Color);
            // A printer that cannot print colour always counts as grayscale; a colour printer
            // counts as grayscale only when its default ticket asks for grayscale or monochrome.
            printer.IsGrayscaleOutput = !printer.HasColorCapabilities || ticket.OutputColor == OutputColor.Grayscale || ticket.OutputColor == OutputColor.Monochrome;

            // Sizes lacking a width or a height are skipped, because Width.Value and Height.Value
            // are read below; print ticket sizes are in 1/96 inch.
            foreach (PageMediaSize mediaSize in capabilities.PageMediaSizeCapability.Where(size => size.Width.HasValue && size.Height.HasValue))
            {
                PrintDiagramDialogPrinterPageSizeViewModel pageSize = printer.CreateItemInPageSizes(true);
                // A size without a name is labelled by its dimensions, e.g. a letter sheet as "816
                // x 1056".
                pageSize.Name = mediaSize.PageMediaSizeName?.ToString() ?? $"{mediaSize.Width:0} x {mediaSize.Height:0}";
                pageSize.Width = mediaSize.Width.Value;
                pageSize.Height = mediaSize.Height.Value;

                // The imageable area depends on the media size, so it is asked for with a ticket
                // of that size.
                PageImageableArea area = queue.GetPrintCapabilities(new PrintTicket { PageMediaSize = mediaSize }).PageImageableArea;
                // Without an imageable area the whole sheet counts as printable: origin 0 and
                // extent equal to the media size.
                pageSize.OriginWidth = area?.OriginWidth ?? 0;
                pageSize.OriginHeight = area?.OriginHeight ?? 0;
                pageSize.ExtentWidth = area?.ExtentWidth ?? mediaSize.Width.Value;
                pageSize.ExtentHeight = area?.ExtentHeight ?? mediaSize.Height.Value;

                // The default ticket's size is matched by dimensions, not by name; if several
                // listed sizes match, the last one stays selected.
                if (ticket.PageMediaSize != null && ticket.PageMediaSize.Width == mediaSize.Width && ticket.PageMediaSize.Height == mediaSize.Height)
                {
                    printer.SelectedPageSize = pageSize;
                }
            }

            // Null is kept when the printer reports no usable sizes.
            if (printer.SelectedPageSize == null)
            {
                printer.SelectedPageSize = printer.PageSizes.FirstOrDefault();
            }
        }

        /// <summary>
        /// Shows the system print dialog for the selected printer; what the user sets there
        /// (orientation, colour) comes back to the printer and the dialog model.
        /// </summary>
        public void ShowPrinterPropertiesDialog(PrintDiagramDialogModel dialogModel)
        {
            PrintDiagramDialogPrinterViewModel printer = dialogModel.SelectedPrinter;
            if (printer == null)
            {
                return;
            }

            // The dialog model's current settings are pushed to the printer first, and the ticket
            // is built from the dialog model, so the system dialog opens with what the user has
            // already chosen.
            dialogModel.CopySettingsToPrinter(printer);
            PrintQueue queue = GetPrintQueue(printer);
            var printDialog = new PrintDialog
            {
                PrintQueue = queue,
                PrintTicket = CreatePrintTicket(queue, dialogModel)
            };

            if (printDialog.ShowDialog() != true)
            {
                return;
            }

            PrintTicket ticket = printDialog.PrintTicket;
            // Only orientation and colour are read back from the system dialog; copies, collation
            // and page size chosen there are not taken over.
            printer.IsPortraitOrientation = ticket.PageOrientation != PageOrientation.Landscape && ticket.PageOrientation != PageOrientation.ReverseLandscape;
            printer.IsGrayscaleOutput = ticket.OutputColor == OutputColor.Grayscale || ticket.OutputColor == OutputColor.Monochrome;
            dialogModel.CopySettingsFromPrinter(printer);
        }

        private static PrintQueue GetPrintQueue(PrintDiagramDialogPrinterViewModel printer)
        {
            var printServer = new LocalPrintServer();
            // Printers are found again by FullName, the key copied in CopyQueueToPrinter; if that
            // queue no longer exists, the default queue is used instead.
            return printServer.GetPrintQueues(new[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections })
                              .FirstOrDefault(queue => queue.FullName == printer.FullName)
                   ?? LocalPrintServer.GetDefaultPrintQueue();
        }

        private static PrintTicket CreatePrintTicket(PrintQueue queue, PrintDiagramDialogModel dialogModel)
        {
            // Cloned, so the settings below do not change the queue's own default ticket.
            PrintTicket ticket = queue.DefaultPrintTicket?.Clone() ?? new PrintTicket();
            ticket.PageOrientation = dialogModel.IsPortraitOrientation ? PageOrientation.Portrait : PageOrientation.Landscape;
            // The dialog model's sizes are used as they are, so they must be in the same 1/96 inch
            // units as the sizes read from the capabilities.
            ticket.PageMediaSize = new PageMediaSize(dialogModel.PageSizeWidth, dialogModel.PageSizeHeight);
            ticket.OutputColor = dialogModel.IsGrayscaleOutput ? OutputColor.Grayscale : OutputColor.Color;
            ticket.CopyCount = dialogModel.NumberOfCopies;
            ticket.Collation = dialogModel.IsOutputCollated ? Collation.Collated : Collation.Uncollated;
            ticket.PageResolution = new PageResolution(dialogModel.ResolutionX, dialogModel.ResolutionY);
            return ticket;
        }

        #endregion

        #region Rendering

        public void RenderDiagramToClipboard(DiagramViewModel diagramViewModel)
        {
            // Clipboard images are capped at MAX_BITMAP_SIDE pixels on their longer side.
            Clipboard.SetImage(RenderDiagram(diagramViewModel, true));
        }

        /// <summary>
        /// Renders the diagram's view at its own size (one layout unit one pixel); with
        /// limitToMaxSize a larger diagram is scaled down uniformly until its longer side is
        /// MAX_BITMAP_SIDE pixels.
        /// </summary>
        public BitmapSource RenderDiagram(DiagramViewModel diagramViewModel, bool limitToMaxSize)
        {
            FrameworkElement view = CreateDiagramView(diagramViewModel);
            // Measuring with unbounded space yields the diagram's natural size, which decides the
            // scale.
            view.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Size diagramSize = view.DesiredSize;

            double scale = 1;
            if (limitToMaxSize && Math.Max(diagramSize.Width, diagramSize.Height) > MAX_BITMAP_SIDE)
            {
                // Example: a diagram of 16384 x 4096 gives scale 0.5 and a bitmap of 8192 x 2048.
                scale = MAX_BITMAP_SIDE / Math.Max(diagramSize.Width, diagramSize.Height);
            }

            var bitmapSize = new Size(diagramSize.Width * scale, diagramSize.Height * scale);
            // A LayoutTransform scales before layout, so measuring and arranging in bitmapSize
            // fits the scaled view; UpdateLayout forces the layout now because the view is in no
            // window and would otherwise render unlaid out.
            view.LayoutTransform = new ScaleTransform(scale, scale);
            view.Measure(bitmapSize);
            view.Arrange(new Rect(bitmapSize));
            view.UpdateLayout();

            // Sizes are rounded up so that no fractional pixel is cut off, and kept at least 1
            // because RenderTargetBitmap needs positive dimensions, while an empty diagram can
            // measure 0 x 0.
            var bitmap = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(bitmapSize.Width)), Math.Max(1, (int)Math.Ceiling(bitmapSize.Height)), DEFAULT_WPF_DPI, DEFAULT_WPF_DPI, PixelFormats.Pbgra32);
            bitmap.Render(view);
            // Freezing makes the bitmap immutable, so it can be handed to the clipboard or to
            // other threads.
            bitmap.Freeze();
            return bitmap;
        }

        private static FrameworkElement CreateDiagramView(DiagramViewModel diagramViewModel)
        {
            // A DataTemplate resource is instantiated by wrapping it in a ContentControl; any
            // other FrameworkElement resource is used itself, and a resource of another kind or a
            // missing one ends in the exception below.
            object viewResource = Application.Current.TryFindResource(diagramViewModel.GetType());
            FrameworkElement view = viewResource is DataTemplate template
                ? new ContentControl { Content = diagramViewModel, ContentTemplate = template }
                : viewResource as FrameworkElement;
            if (view == null)
            {
                throw new Exception(string.Format("There is no view for view model type '{0}'.", diagramViewModel.GetType()));
            }

            // The DataContext is set in both cases so that bindings inside an element resource
            // resolve against this view model.
            view.DataContext = diagramViewModel;
            return view;
        }

        #endregion

        #region Printing

        /// <summary>
        /// The pages as the dialog lays them out: NumberOfPageRows by NumberOfPageColumns pages, each
        /// showing its part of the diagram scaled by DiagramScale and moved by the diagram offsets.
        /// </summary>
        public object PrintDiagramPreview(PrintDiagramDialogModel printDialog)
        {
            // Returns the same kind of FixedDocument that PrintDiagram writes, so the preview
            // shows the printed pages.
            return CreateDocument(printDialog);
        }

        /// <summary>
        /// Writes the pages to the selected printer asynchronously; progress, completion and
        /// cancellation are reported through the events.
        /// </summary>
        public void PrintDiagram(PrintDiagramDialogModel printDialog)
        {
            PrintQueue queue = GetPrintQueue(printDialog.SelectedPrinter);
            FixedDocument document = CreateDocument(printDialog);
            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(queue);

            writer.WritingProgressChanged += (sender, args) =>
            {
                printDialog.PrintProgress = args.Number;
                PrintProgressChanged?.Invoke(this, new PrintProgressChangedArgs(args.Number));
            };
            writer.WritingCompleted += (sender, args) =>
            {
                if (args.Cancelled)
                {
                    PrintingCanceled?.Invoke(this, new PrintingCanceledArgs());
                }
                else
                {
                    PrintingCompleted?.Invoke(this, new PrintingCompletedArgs());
                }
            };
            writer.WritingCancelled += (sender, args) => PrintingCanceled?.Invoke(this, new PrintingCanceledArgs());

            // WriteAsync returns at once and the handlers above report the outcome later; the
            // ticket is built again from the dialog model, so copies, collation, resolution and
            // colour travel with the job.
            writer.WriteAsync(document, CreatePrintTicket(queue, printDialog));
        }

        private static FixedDocument CreateDocument(PrintDiagramDialogModel printDialog)
        {
            // The dialog's page size describes the portrait sheet; in landscape, width and height
            // swap, and so do the origin and extent of the imageable area.
            double pageWidth = printDialog.IsPortraitOrientation ? printDialog.PageSizeWidth : printDialog.PageSizeHeight;
            double pageHeight = printDialog.IsPortraitOrientation ? printDialog.PageSizeHeight : printDialog.PageSizeWidth;
            // The printed section starts at the imageable origin plus the crop box width and is
            // narrower by the crop box on both sides. Example: portrait, origin 48, extent 720,
            // crop box 10 gives left 58 and width 700.
            double originLeft = (printDialog.IsPortraitOrientation ? printDialog.OriginWidth : printDialog.OriginHeight) + printDialog.CropBoxWidth;
            double originTop = (printDialog.IsPortraitOrientation ? printDialog.OriginHeight : printDialog.OriginWidth) + printDialog.CropBoxWidth;
            double areaWidth = (printDialog.IsPortraitOrientation ? printDialog.ExtentWidth : printDialog.ExtentHeight) - 2 * printDialog.CropBoxWidth;
            double areaHeight = (printDialog.IsPortraitOrientation ? printDialog.ExtentHeight : printDialog.ExtentWidth) - 2 * printDialog.CropBoxWidth;
            // With glue borders each page repeats the last glue border of its left and upper
            // neighbour, so consecutive pages overlap by that much.
            double stepX = printDialog.IsPrintGlueBorder ? areaWidth - printDialog.GlueBorderWidth : areaWidth;
            double stepY = printDialog.IsPrintGlueBorder ? areaHeight - printDialog.GlueBorderHeight : areaHeight;

            // The bounding rectangle selects the part of the view that every page's brush shows.
            Rectangle diagramRectangle = printDialog.DiagramViewModel.GetBoundingRectangleWithClearance();
            FrameworkElement view = CreateDiagramView(printDialog.DiagramViewModel);
            // Layout is done once here, and every page's brush draws this same view.
            view.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            view.Arrange(new Rect(view.DesiredSize));
            view.UpdateLayout();

            var document = new FixedDocument();
            document.DocumentPaginator.PageSize = new Size(pageWidth, pageHeight);
            // Pages are added row by row, so the page order runs left to right, then top to
            // bottom.
            for (int row = 0; row < printDialog.NumberOfPageRows; row++)
            {
                for (int column = 0; column < printDialog.NumberOfPageColumns; column++)
                {
                    // The Viewbox takes the diagram's rectangle from the view, and the Viewport
                    // sets its printed size (DiagramWidth x DiagramHeight, which sets the scale)
                    // and position. Each page moves it by its column and row step; e.g. stepX 680,
                    // column 2 and left offset 0 give viewport X -1360.
                    var diagramBrush = new VisualBrush(view)
                    {
                        Stretch = Stretch.None,
                        AlignmentX = AlignmentX.Left,
                        AlignmentY = AlignmentY.Top,
                        ViewboxUnits = BrushMappingMode.Absolute,
                        Viewbox = new Rect(diagramRectangle.X, diagramRectangle.Y, diagramRectangle.Width, diagramRectangle.Height),
                        ViewportUnits = BrushMappingMode.Absolute,
                        Viewport = new Rect(printDialog.DiagramLeftOffset - column * stepX, printDialog.DiagramTopOffset - row * stepY, printDialog.DiagramWidth, printDialog.DiagramHeight)
                    };

                    // The section has the size of the printable area inside the crop box and is
                    // placed at its origin, so each page shows only its own tile.
                    var section = new Border
                    {
                        Width = areaWidth,
                        Height = areaHeight,
                        Background = diagramBrush,
                        ClipToBounds = true
                    };
                    FixedPage.SetLeft(section, originLeft);
                    FixedPage.SetTop(section, originTop);

                    var page = new FixedPage { Width = pageWidth, Height = pageHeight };
                    page.Children.Add(section);
                    document.Pages.Add(new PageContent { Child = page });
                }
            }

            return document;
        }

        #endregion

        #region Event arguments

        private class PrintProgressChangedArgs : IPrintProgressChangedEventHandlerArgs
        {
            public PrintProgressChangedArgs(int pageNumber)
            {
                PageNumber = pageNumber;
            }

            /// <summary>
            /// Carries the number the XPS writer reports in its progress event.
            /// </summary>
            public int PageNumber { get; }
        }

        private class PrintingCompletedArgs : IPrintingCompletedEventHandlerArgs
        {
        }

        private class PrintingCanceledArgs : IPrintingCanceledEventHandlerArgs
        {
        }

        #endregion
    }
}
