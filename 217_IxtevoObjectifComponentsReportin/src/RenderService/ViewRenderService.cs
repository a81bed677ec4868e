/*
 * Renders a WPF view bound to a view model into a MemoryStream, either as a single XPS page or as
 * an encoded bitmap. The static constructor wires up the dummy view and view model services,
 * localization, resource dictionaries and an application view model, and records the outcome in
 * IsInitialized; both public entry points check that flag first. Each render applies the requested
 * culture, then looks up the view and measures it. It then scales the view into the target area
 * and writes it out. All work on WPF elements is wrapped in WpfRenderDispatcher.Dispatch calls.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenderService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using System.IO;
using System.IO.Packaging;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.RenderService
{
    /// <summary>
    /// Service to help rendering complex WPF Views 
    /// </summary>
    public static class ViewRenderService
    {
        // Called "dots per inch" but actually just: "The number of device-independent pixels per logical inch".
        // See: https://msdn.microsoft.com/en-us/library/system.windows.media.visual.visualbitmapscalingmode(v=vs.110).aspx
        // See: https://msdn.microsoft.com/en-us/library/system.windows.media.controloptions(v=vs.110).aspx
        private const int DEFAULT_WPF_DPI = 96;

        /// <summary>
        /// Assigned first in the static constructor so that a failure later in the setup can still
        /// be logged.
        /// </summary>
        private static readonly ILog _logger;

        #region Properties

        /// <summary>
        /// False when setup threw; the public render methods then throw InvalidOperationException
        /// instead of rendering.
        /// </summary>
        private static bool IsInitialized { get; set; }

        #endregion

        /// <summary>
        /// Initializes the <see cref="ViewRenderService"/> service.
        /// </summary>
        static ViewRenderService()
        {
            _logger = LogManager.GetLogger(typeof(ViewRenderService));
            try
            {
                //ViewModelService is required by CoreViewModels.ApplicationViewModel constructor
                ViewModelService.SetViewModelServiceInstance(new RiaViewModelServiceDummy());
                ViewModelService.SetViewService(new RiaViewServiceDummy());
                // The session info holds the component registries queried from the server; the
                // Activity check below reads their keys.
                SessionInfo sessionInfo = new SessionInfo() { ComponentRegistries = RiaService.QueryServerComponents() };
                ViewModelService.SetSessionInfo(sessionInfo);

                LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());

                Dictionary<string, Uri> localStaticBackstageFeaturesMap = new Dictionary<string, Uri>();

                // Each entry maps a component assembly path to the pack URI of its resource
                // dictionary; the whole map is loaded into the application resources with the
                // current UI culture.
                localStaticBackstageFeaturesMap.Add(@"Objectif\Components\UserInterfaceComponent\Bin\UiCore.dll", new Uri("pack://application:,,,/UiCore.dll;Component/Themes/generic.xaml"));
                localStaticBackstageFeaturesMap.Add(@"Objectif\Components\CoreComponent\Bin\CoreXaml.dll", new Uri("pack://application:,,,/CoreXaml;Component/Resources.xaml"));
                localStaticBackstageFeaturesMap.Add(@"Objectif\Components\BackstageComponent\Bin\BackstageXaml.dll", new Uri("pack://application:,,,/BackstageXaml;Component/Resources.xaml"));
                localStaticBackstageFeaturesMap.Add(@"Objectif\Components\WorkspaceComponent\Bin\WorkspaceXaml.dll", new Uri("pack://application:,,,/WorkspaceXaml;Component/Resources.xaml"));
                localStaticBackstageFeaturesMap.Add(@"Objectif\Components\ReportingComponent\Bin\ReportingXaml.dll", new Uri("pack://application:,,,/ReportingXaml;Component/Resources.xaml"));
                // Activity resources are added only when some registered component key contains
                // "ActivityComponent".
                if (sessionInfo.ComponentRegistries.Components.Keys.Any(c => c.Contains("ActivityComponent")))
                {
                    localStaticBackstageFeaturesMap.Add(@"Objectif\Components\ActivityComponent\Bin\ActivityXaml.dll", new Uri("pack://application:,,,/ActivityXaml;Component/Resources.xaml"));
                }
                LoadLocalStaticBackstageFeatures(localStaticBackstageFeaturesMap);

                ViewModelFactory.SetViewModelFactoyInstance(new DummyViewModelFactory());
                LocalizationManager.Instance = new LocalizationManager();
                LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();
                // Loads the resources for the current UI culture into
                // Application.Current.Resources, the same dictionary GetExportVisual searches when
                // it looks up views.
                Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.LoadResources(
                    Thread.CurrentThread.CurrentUICulture.IetfLanguageTag,
                    Application.Current.Resources,
                    true);

                // The application view model is created and initialised before the application
                // service is given it, and the workspace is made visible only after the workspace
                // service is set.
                ApplicationViewModel applicationViewModel = new ApplicationViewModel();
                applicationViewModel.InitNew(null);

                ApplicationService.SetApplicationServiceInstance(
                    new ApplicationServiceImpl(applicationViewModel));
                WorkspaceService.SetWorkspaceServiceInstance(new WorkspaceServiceImpl());
                applicationViewModel.WorkspaceIsVisible = true;

                IsInitialized = true;
            }
            catch (Exception e)
            {
                // Any failure during setup is logged and leaves the service marked uninitialised,
                // so the type initializer itself does not throw.
                _logger.Error(e.Message, e);
                IsInitialized = false;
            };
        }

        private static void LoadLocalStaticBackstageFeatures(Dictionary<string, Uri> localStaticBackstageFeatures)
        {
            Ixtevo.RiaFramework.RiaResources.ResourceService.ResourceLoader.LoadLocalResources(
                    localStaticBackstageFeatures,
                    Thread.CurrentThread.CurrentUICulture.IetfLanguageTag,
                    Application.Current.Resources);
        }

        /// <summary>
        /// Forces the initialization of the service, can for example be called by the NinjectConfiguration
        /// or something like that to let it initialize itself. 
        /// This prevents delayed initialization like for the first print command.
        /// </summary>
        public static void ForceInitialize()
        {
            // just call the class constructor...
        }

        /// <summary>
        /// Renders a complex WPF view in to an XPS paginator, e.g. A4 page size... 
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="settings">The view export settings</param>
        /// <returns></returns>
        public static MemoryStream RenderViewAsXpsDocumentMemoryStream(
            ViewModel contextViewModel,
            IViewExportSettings settings,
            string ietfLanguageTag,
            string printViewName = "")
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("_MESSAGE_|ViewRenderService_Exception_ServiceNotInitialized");
            }

            // The requested culture goes to both the localization manager and the render
            // dispatcher before the view is built.
            CultureInfo cultureInfoByIetfLanguageTag = CultureInfo.GetCultureInfoByIetfLanguageTag(ietfLanguageTag);
            LocalizationManager.Instance.CurrentCulture = cultureInfoByIetfLanguageTag;
            WpfRenderDispatcher.CurrentCulture = cultureInfoByIetfLanguageTag;

            return BuildXpsDocumentMemoryStream(contextViewModel, settings, ietfLanguageTag, printViewName);
        }

        /// <summary>
        /// Converts the page to device-independent pixels and subtracts the padding to get the
        /// printable area. It then builds and scales the view into that area, wraps it in a clipped
        /// container offset by the padding, and writes the container as one XPS page.
        /// </summary>
        private static MemoryStream BuildXpsDocumentMemoryStream(ViewModel contextViewModel, IViewExportSettings settings, string ietfLanguageTag, string printViewName = "")
        {
            // Inches times 96 gives device-independent pixels, so an 8.27 x 11.69 inch page
            // becomes about 793.9 x 1122.2.
            double pageWidth = settings.PageWidthInInch * DEFAULT_WPF_DPI;
            double pageHeight = settings.PageHeightInInch * DEFAULT_WPF_DPI;

            const int padding = DEFAULT_WPF_DPI / 2;  // half inch padding --> 48 device independent pixels

            // Padding is subtracted on both sides of each dimension: for the page above, 793.9 -
            // 96 = 697.9 wide and 1122.2 - 96 = 1026.2 high.
            Size printableSize = new Size(pageWidth - 2 * padding, pageHeight - 2 * padding);

            Size visualSize;
            // visualSize receives the size the view was arranged to; this method does not use it
            // further.
            Visual exportVisual = GetExportVisual(contextViewModel, printableSize, out visualSize, printViewName);

            // Apply clipping: Clips the plot border --> https://stackoverflow.com/questions/11130359/wpf-clipping-an-ancestor-element
            FrameworkElement viewContainer = null;
            WpfRenderDispatcher.Dispatch(() =>
            {
                // Clip the visual to avoid unexpected overlapping
                viewContainer = WrapWithClip(exportVisual, 0, 0, printableSize.Width, printableSize.Height);
                // A left and top margin of one padding puts the clipped content inside the page;
                // with the reduced printable size, the same padding remains at the right and
                // bottom.
                viewContainer.Margin = new Thickness(padding, padding, 0, 0);
                viewContainer.HorizontalAlignment = HorizontalAlignment.Left;
                viewContainer.VerticalAlignment = VerticalAlignment.Top;
                viewContainer.Language = XmlLanguage.GetLanguage(ietfLanguageTag);
            });

            // viewContainer is assigned inside the dispatched delegate, so this call relies on
            // Dispatch having run that delegate before it returns.
            return WriteXpsDocument(viewContainer, pageWidth, pageHeight);
        }

        /// <summary>
        /// Writes the visual as one XPS page into an in-memory package. The document is closed
        /// inside the dispatch, and the using blocks then dispose the package and the stream, so
        /// the stream is already closed when returned; its bytes can still be taken with ToArray,
        /// which works on a closed MemoryStream, but it cannot be read or seeked.
        /// </summary>
        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Ownership of the XpsDocument (disposable) needs to be transfered to the MemoryStream. Package can only be disposed after XpsDocument.")]
        private static MemoryStream WriteXpsDocument(Visual content, double pageWidth, double pageHeight)
        {
            PrintTicket printTicket = new PrintTicket();
            // The media size is the full page, padding included.
            printTicket.PageMediaSize = new PageMediaSize(pageWidth, pageHeight);
            using (MemoryStream stream = new MemoryStream())
            {
                using (Package package = Package.Open(stream, FileMode.Create))
                {
                    XpsDocument document = new XpsDocument(package);

                    WpfRenderDispatcher.Dispatch(() =>
                    {
                        XpsDocument.CreateXpsDocumentWriter(document).Write(content, printTicket);
                        
                        document.Close();
                    });

                    return stream;
                }
            }
        }

        /// <summary>
        /// Renders a complex WPF view in to BitmapMemoryStream. The DPI value is fixed to 96
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="renderTarget"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static MemoryStream RenderViewAsBitmapMemoryStream(ViewModel contextViewModel,
                                                                  BitmapEncoderKind renderTarget,
                                                                  long width,
                                                                  long height,
                                                                  string ietfLanguageTag,
                                                                  out Size renderedBitmapSize,
                                                                  string printViewName = "")
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("_MESSAGE_|ViewRenderService_Exception_ServiceNotInitialized");
            }

            // Assigned inside the dispatched render below.
            MemoryStream result = null;

            CultureInfo cultureInfoByIetfLanguageTag = CultureInfo.GetCultureInfoByIetfLanguageTag(ietfLanguageTag);
            LocalizationManager.Instance.CurrentCulture = cultureInfoByIetfLanguageTag;
            WpfRenderDispatcher.CurrentCulture = cultureInfoByIetfLanguageTag;

            // Negative sizes are clamped to zero; a zero width or height later makes
            // BuildExportVisual fall back to the view's own desired size.
            Size size = new Size(Math.Max(0L, width), Math.Max(0L, height));

            // resultSize is the size the view is finally arranged to, which also becomes the pixel
            // size of the bitmap.
            Visual exportVisual = GetExportVisual(contextViewModel, size, out var resultSize, printViewName);

            WpfRenderDispatcher.Dispatch(() =>
            {
                // The culture is set again inside the dispatched delegate, just before rendering.
                LocalizationManager.Instance.CurrentCulture = CultureInfo.GetCultureInfoByIetfLanguageTag(ietfLanguageTag);
                result = InternalRenderViewBitmapMemoryStream(exportVisual, renderTarget, resultSize);
            });

            //because of strange behaviour with WPF...
            Thread.Sleep(0);

            //size of the rendered bitmap
            renderedBitmapSize = resultSize;
            return result;
        }

        /// <summary>
        /// Renders a complex WPF view in to BitmapMemoryStream. The DPI value is fixed to 96
        /// </summary>
        /// <param name="renderTarget"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private static MemoryStream InternalRenderViewBitmapMemoryStream(
            Visual exportVisual,
            BitmapEncoderKind renderTarget,
            Size size)
        {
            // Renders the visual to a 96 DPI bitmap and encodes it as one frame with the encoder
            // that matches renderTarget. The stream is closed before it is returned, so callers
            // take its bytes with ToArray.
            MemoryStream result = new MemoryStream();

            try
            {
                BitmapSource renderedBitmap = RenderTargetBitmap(exportVisual, size);

                // Each of the six supported kinds wraps the bitmap in a single BitmapFrame and
                // saves it to the stream; any other value throws ArgumentException.
                switch (renderTarget)
                {
                    case BitmapEncoderKind.BmpBitmap:
                        BmpBitmapEncoder bmpEncoder = new BmpBitmapEncoder();
                        BitmapFrame bmpFrame = BitmapFrame.Create(renderedBitmap);
                        bmpEncoder.Frames.Add(bmpFrame);
                        bmpEncoder.Save(result);
                        break;
                    case BitmapEncoderKind.GifBitmap:
                        GifBitmapEncoder gifEncoder = new GifBitmapEncoder();
                        BitmapFrame gifFrame = BitmapFrame.Create(renderedBitmap);
                        gifEncoder.Frames.Add(gifFrame);
                        gifEncoder.Save(result);
                        break;
                    case BitmapEncoderKind.JpegBitmap:
                        JpegBitmapEncoder jpgEncoder = new JpegBitmapEncoder();
                        BitmapFrame jpgFrame = BitmapFrame.Create(renderedBitmap);
                        jpgEncoder.Frames.Add(jpgFrame);
                        jpgEncoder.Save(result);
                        break;
                    case BitmapEncoderKind.PngBitmap:
                        PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                        BitmapFrame pngFrame = BitmapFrame.Create(renderedBitmap);
                        pngEncoder.Frames.Add(pngFrame);
                        pngEncoder.Save(result);
                        break;
                    case BitmapEncoderKind.TiffBitmap:
                        TiffBitmapEncoder tiffEncoder = new TiffBitmapEncoder();
                        BitmapFrame tiffFrame = BitmapFrame.Create(renderedBitmap);
                        tiffEncoder.Frames.Add(tiffFrame);
                        tiffEncoder.Save(result);
                        break;
                    case BitmapEncoderKind.WmpBitmap:
                        WmpBitmapEncoder wmpEncoder = new WmpBitmapEncoder();
                        BitmapFrame wmpFrame = BitmapFrame.Create(renderedBitmap);
                        wmpEncoder.Frames.Add(wmpFrame);
                        wmpEncoder.Save(result);
                        break;
                    default:
                        throw new ArgumentException(string.Format("Unknown CoreComponent.CoreViewDatas.BitmapEncoderKind '{0}'", renderTarget), nameof(renderTarget));
                }
            }
            catch (Exception e)
            {
                // On any render or encode failure, the error is logged, the stream is closed and
                // the exception is rethrown with its original stack.
                _logger.Error(e.Message, e);
                result.Close();
                throw;
            }

            result.Close();
            return result;
        }

        /// <summary>
        /// Renders a WPF view in to a specific bitmap format. The DPI value is fixed to 96
        /// Do not use System.Threading.Tasks.Parallel.For*!!! it will crash!
        /// </summary>
        /// <param name="visual"></param>
        /// <param name="targetSize"></param>
        /// <returns></returns>
        private static RenderTargetBitmap RenderTargetBitmap(Visual visual, Size targetSize)
        {
            // With a scale of 1 at 96 DPI, one device-independent pixel maps to one bitmap pixel;
            // the int cast truncates, so 400.7 x 300.2 gives a 400 x 300 bitmap.
            double pixelScale = 1;
            double dpi = DEFAULT_WPF_DPI;
            // Pbgra32 stores each pixel as 32 bits of premultiplied blue, green, red and alpha.
            RenderTargetBitmap exportBitmap = new RenderTargetBitmap(
                (int)(targetSize.Width * pixelScale),
                (int)(targetSize.Height * pixelScale),
                dpi,
                dpi,
                PixelFormats.Pbgra32);
            exportBitmap.Render(visual);

            return exportBitmap;
        }

        /// <summary>
        /// The resource key is the view model's runtime Type when printViewName is null or empty,
        /// and otherwise the printViewName string. The resource must be a Control, otherwise an
        /// exception naming the key is thrown.
        /// </summary>
        private static Visual GetExportVisual(ViewModel viewModel, Size targetSize, out Size resultSize, string printViewName = "")
        {
            Control view = null;
            WpfRenderDispatcher.Dispatch(() =>
            {
                object viewTypeName = string.IsNullOrEmpty(printViewName) ? viewModel.GetType() : printViewName;
                view = Application.Current.TryFindResource(viewTypeName) as Control;
                if (view == null)
                {
                    throw new Exception(string.Format("There is no view for view model type '{0}'.", viewTypeName));
                }
                // The view is bound to the view model before it is measured, so the measure sees
                // the bound content.
                view.DataContext = viewModel;
            });

            return BuildExportVisual(view, targetSize, out resultSize);
        }

        /// <summary>
        /// Measures the view with unlimited space to get its natural size and lets an
        /// IViewExportInterceptor adjust itself before a second measure. It then pins the view to
        /// that size, scales it uniformly to fit targetSize and arranges it there. resultSize
        /// returns the size it was arranged to.
        /// </summary>
        private static Visual BuildExportVisual(FrameworkElement view, Size targetSize, out Size resultSize)
        {
            // With infinite space, DesiredSize is the size the content asks for on its own.
            Size desiredSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            WpfRenderDispatcher.Dispatch(() => view.Measure(desiredSize));

            if (view is IViewExportInterceptor exportInterceptor)
            {
                // The interceptor receives the target size after the first measure, and the view
                // is measured again so DesiredSize reflects any change it made.
                WpfRenderDispatcher.Dispatch(() => exportInterceptor.OnPostMeasurePreRender(targetSize));
                WpfRenderDispatcher.Dispatch(() => view.Measure(desiredSize));
            }

            Size renderedSize = targetSize;

            WpfRenderDispatcher.Dispatch(() =>
            {
                // Layout the actual view
                view.MinWidth = view.DesiredSize.Width;
                // Equal Min and Max width pin the untransformed width to the measured desired
                // width.
                view.MaxWidth = view.DesiredSize.Width;
                view.MinHeight = view.DesiredSize.Height - 12;  // Reduce Min/Max height below the DesiredSize height, to avoid adding of an additional buffer beneath the plot. See: https://docs.microsoft.com/en-us/dotnet/api/system.windows.frameworkelement.desiredsize?view=net-5.0#remarks
                view.MaxHeight = view.DesiredSize.Height - 12;  // Reduce Min/Max height below the DesiredSize height, to avoid adding of an additional buffer beneath the plot. See: https://docs.microsoft.com/en-us/dotnet/api/system.windows.frameworkelement.desiredsize?view=net-5.0#remarks


                // A zero or negative target falls back to the desired size, which makes the scale
                // below equal 1.
                if (targetSize.Height <= 0 || targetSize.Width <= 0)
                {
                    targetSize = new Size(view.DesiredSize.Width, view.DesiredSize.Height);
                }

                // Ensures that the content of the visual fits into the targetSize, while still maintaining the aspect ratio
                double scale = Math.Min(targetSize.Width / view.DesiredSize.Width, targetSize.Height / view.DesiredSize.Height);

                // The scale is the smaller of the two ratios: a desired 800 x 600 into a 400 x 400
                // target gives min(0.5, 0.667) = 0.5, so the content fills 400 x 300. A zero
                // desired dimension with the fallback target gives 0/0 = NaN, which Math.Min
                // passes on and which is then replaced by 1.
                if (double.IsNaN(scale))
                {
                    scale = 1;
                }

                TransformGroup scaleTransform = new TransformGroup();
                scaleTransform.Children.Add(new ScaleTransform(scale, scale));

                // LayoutTransform is applied before layout, so the measure and arrange below work
                // with the scaled size.
                view.LayoutTransform = scaleTransform;

                view.Measure(targetSize);

                // The view is arranged at the origin with the full target size, and that size is
                // reported back as the rendered size.
                view.Arrange(new Rect(targetSize));

                renderedSize = targetSize;
            });

            resultSize = renderedSize;

            return view;
        }

        /// <summary>
        /// Wraps the visual in a ContentPresenter clipped to the given rectangle, so anything drawn
        /// outside the printable area is cut off.
        /// </summary>
        private static FrameworkElement WrapWithClip(Visual visual, double x, double y, double width, double height)
        {
            return new ContentPresenter
            {
                Content = visual,
                Clip = new RectangleGeometry(new Rect(x, y, width, height)),
                ClipToBounds = true
            };
        }
    }
}
