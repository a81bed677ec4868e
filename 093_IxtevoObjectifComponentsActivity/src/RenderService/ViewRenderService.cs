/*
 * Renders a view model's WPF view off-screen, either as a one-page XPS document or as an encoded
 * bitmap, and returns the result in a MemoryStream. The static constructor runs the one-time
 * setup: it installs the dummy view-model and view services, localization and the XAML resource
 * dictionaries, creates an application and workspace view model, and records whether all of this
 * worked in IsInitialized. Both public entry points check IsInitialized first and then apply the
 * requested culture. Next they point the shared workspace menu at the project or organization that
 * owns the entity. Then they look up the view in the application resources, measure, scale and
 * arrange it, and hand it to the XPS writer or a bitmap encoder. All work on WPF elements goes
 * through WpfRenderDispatcher.Dispatch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Printing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Xps.Packaging;
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.RenderService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using static Ixtevo.RiaFramework.RiaResources.ResourceService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RenderService
{
    public static class ViewRenderService
    {
        /// <summary>
        /// Device-independent units per inch: multiplying a size in inches by this gives WPF units,
        /// e.g. 8.5 in × 96 = 816.
        /// </summary>
        private const int DEFAULT_WPF_DPI = 96;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ViewRenderService));
        /// <summary>
        /// Written only by the static constructor; it is true only when every setup step finished
        /// without an exception.
        /// </summary>
        private static bool IsInitialized { get; set; }

        /// <summary>
        /// Runs once, before the first use of any static member. Any exception during setup is
        /// logged and leaves IsInitialized false, so later render calls throw
        /// InvalidOperationException instead of working with partly configured services.
        /// Application.Current must exist here, because its Resources are read while loading
        /// resources.
        /// </summary>
        static ViewRenderService()
        {
            try
            {
                ViewModelService.SetViewModelServiceInstance(new RiaViewModelServiceDummy());
                ViewModelService.SetViewService(new RiaViewServiceDummy());

                ViewModelService.SetSessionInfo(new SessionInfo
                {
                    ComponentRegistries = RiaService.QueryServerComponents()
                });

                LocalizationService.SetLocalizationServiceInstance(new WpfLocalizationService());

                // Maps each library path to the pack URI of the resource dictionary it
                // contributes; the map goes to ResourceLoader.LoadLocalResources together with the
                // current UI culture.
                var localeLibrariesUriDictionary = new Dictionary<string, Uri>
                {
                    {
                        @"Objectif\Components\UserInterfaceComponent\Bin\UiCore.dll",
                        new Uri(@"pack://application:,,,/UiCore.dll;Component/Themes/generic.xaml", UriKind.Absolute)
                    },
                    {
                        @"Objectif\Components\CoreComponent\Bin\CoreXaml.dll",
                        new Uri(@"pack://application:,,,/CoreXaml;Component/Resources.xaml", UriKind.Absolute)
                    },
                    {
                        @"Objectif\Components\BackstageComponent\Bin\BackstageXaml.dll",
                        new Uri(@"pack://application:,,,/BackstageXaml;Component/Resources.xaml", UriKind.Absolute)
                    },
                    {
                        @"Objectif\Components\WorkspaceComponent\Bin\WorkspaceXaml.dll",
                        new Uri(@"pack://application:,,,/WorkspaceXaml;Component/Resources.xaml", UriKind.Absolute)
                    },
                    {
                        @"Objectif\Components\ActivityComponent\Bin\ActivityXaml.dll",
                        new Uri(@"pack://application:,,,/ActivityXaml;Component/Resources.xaml", UriKind.Absolute)
                    }
                };

                LoadLocalStaticBackstageFeatures(localeLibrariesUriDictionary);

                ViewModelFactory.SetViewModelFactoyInstance(new DummyViewModelFactory());
                LocalizationManager.Instance = new LocalizationManager();
                LocalizationManager.Instance.LocalizationProvider = new XamlLocalizationProvider();

                // Loads resources for the UI culture of the thread that runs the static
                // constructor into the application-wide dictionary; later culture changes per call
                // go through LocalizationManager and WpfRenderDispatcher instead.
                ResourceLoader.LoadResources(Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources, true);

                // The application view model is initialized before it is passed to the application
                // service, and the workspace is flagged visible only after both the application
                // and workspace services are registered.
                var app = new ApplicationViewModel();
                app.InitNew(null);
                ApplicationService.SetApplicationServiceInstance(new ApplicationServiceImpl(app));
                WorkspaceService.SetWorkspaceServiceInstance(new WorkspaceServiceImpl());
                app.WorkspaceIsVisible = true;

                IsInitialized = true;
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                IsInitialized = false;
            }
        }

        private static void LoadLocalStaticBackstageFeatures(Dictionary<string, Uri> localStaticBackstageFeatures)
        {
            ResourceLoader.LoadLocalResources(localStaticBackstageFeatures, Thread.CurrentThread.CurrentUICulture.IetfLanguageTag, Application.Current.Resources);
        }

        /// <summary>
        /// Empty: its only effect is that, as the first static member accessed, it runs the static
        /// constructor and so the one-time setup at a point the caller chooses.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        /// <summary>
        /// Produces a single-page XPS document. The culture is applied to both the localization
        /// manager and the render dispatcher, and the workspace menu is set from the entity, before
        /// the view is created.
        /// </summary>
        public static MemoryStream RenderViewAsXpsDocumentMemoryStream(RiaSession session, ViewModel contextViewModel, IViewExportSettings settings, string ietfLanguageTag, string printViewName = "")
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("_MESSAGE_|ViewRenderService_Exception_ServiceNotInitialized");
            }

            // An unknown IETF tag makes this call throw before any shared culture state has been
            // changed.
            var cultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(ietfLanguageTag);
            LocalizationManager.Instance.CurrentCulture = cultureInfo;
            WpfRenderDispatcher.CurrentCulture = cultureInfo;

            InitWorkspaceMenu(session, contextViewModel.EntityId);
            return BuildXpsDocumentMemoryStream(contextViewModel, settings, ietfLanguageTag, printViewName);
        }

        private static MemoryStream BuildXpsDocumentMemoryStream(ViewModel contextViewModel, IViewExportSettings settings, string ietfLanguageTag, string printViewName = "")
        {
            // Page size in WPF units; the printable area removes one inch from each dimension.
            // Example: an 8.5 × 11 inch page gives 816 × 1056, with a printable area of 720 × 960.
            var pageWidth = settings.PageWidthInInch * DEFAULT_WPF_DPI;
            var pageHeight = settings.PageHeightInInch * DEFAULT_WPF_DPI;
            var printableSize = new Size(pageWidth - DEFAULT_WPF_DPI, pageHeight - DEFAULT_WPF_DPI);

            Size resultSize;
            // tryKeepHeight false and a resolution factor of 0 mean the view is scaled uniformly
            // to fit the printable area, with no extra resolution scaling; resultSize is not used
            // further here.
            var exportVisual = GetExportVisual(contextViewModel, printableSize, false, 0, out resultSize, printViewName);

            FrameworkElement viewContainer = null;
            WpfRenderDispatcher.Dispatch(() =>
            {
                // Wrap with clip to avoid overflow into next page.
                viewContainer = WrapWithClip(exportVisual, 0, 0, printableSize.Width, printableSize.Height);
                // 48 units is half an inch at 96 DPI, which is half of the inch taken off each
                // printable dimension, so the clipped area sits half an inch from the left and top
                // edges.
                viewContainer.Margin = new Thickness(48, 48, 0, 0);
                viewContainer.HorizontalAlignment = HorizontalAlignment.Left;
                viewContainer.VerticalAlignment = VerticalAlignment.Top;
                viewContainer.Language = XmlLanguage.GetLanguage(ietfLanguageTag);
            });

            return WriteXpsDocument(viewContainer, pageWidth, pageHeight);
        }

        /// <summary>
        /// Sets ApplicationService.WorkspaceMenu to a new menu view model for the entity's context
        /// element. If the entity or its context cannot be found, the method returns early and the
        /// menu from any earlier call stays in place. A Project context fills ActiveProject and
        /// clears ActiveOrganization, and an Organization does the reverse; any other context gets
        /// the new menu without assigning either here.
        /// </summary>
        private static void InitWorkspaceMenu(RiaSession session, EntityId contextElementId)
        {
            var context = EntityService.QueryEntity<IElement>(session, contextElementId);
            if (context == null)
            {
                return;
            }

            var contextElement = context.GetElementContext(session);
            if (contextElement == null)
            {
                return;
            }

            var vm = new WorkspaceMenuViewModel();
            vm.InitNew(null);
            ApplicationService.WorkspaceMenu = vm;

            if (contextElement is Project)
            {
                var projectViewData = ViewDataServiceFactory.QueryViewData<ProjectViewData>(session, contextElement);
                var projectVm = ViewModelFactory.CreateViewModel<ProjectViewModel>(null, projectViewData);
                vm.ActiveProject = projectVm;
                vm.ActiveOrganization = null;
            }
            else if (contextElement is Organization)
            {
                var organizationViewData = ViewDataServiceFactory.QueryViewData<WorkspaceOrganizationViewData>(session, contextElement);
                var organizationVm = ViewModelFactory.CreateViewModel<WorkspaceOrganizationViewModel>(null, organizationViewData);
                vm.ActiveProject = null;
                vm.ActiveOrganization = organizationVm;
            }
        }

        /// <summary>
        /// Writes the visual as one XPS page into an in-memory package. The print ticket's media
        /// size uses the same page dimensions in WPF units, and PageMediaSize reads them as
        /// 1/96-inch units, so 816 × 1056 describes an 8.5 × 11 inch sheet.
        /// </summary>
        private static MemoryStream WriteXpsDocument(Visual content, double pageWidth, double pageHeight)
        {
            XpsDocument document;
            var pageSize = new PageMediaSize(pageWidth, pageHeight);
            var printTicket = new PrintTicket
            {
                PageMediaSize = pageSize
            };

            using (var stream = new MemoryStream())
            {
                using (var container = Package.Open(stream, FileMode.Create))
                {
                    // IMPORTANT: Use a instance of XpsDocument even if there is another option to execute
                    // the XpsDocumentWriter (XpsDocumentWriter xpsdw = PrintQueue.CreateXpsDocumentWriter(pqDefault))
                    // requires a print queue, runs under a default printer 

                    document = new XpsDocument(container);
                    // The writer is created, Write is called and the document is closed in one
                    // dispatcher call because the visual was created there; closing the document
                    // flushes the XPS parts into the package before the stream is returned.
                    WpfRenderDispatcher.Dispatch(() =>
                    {
                        var writer = XpsDocument.CreateXpsDocumentWriter(document);
                        writer.Write(content, printTicket);
                        document.Close();

                    });

                    return stream;
                }
            }
        }

        /// <summary>
        /// Renders the view to an encoded bitmap. width and height are the target size in pixels;
        /// negative values are clamped to 0, and a 0 in either one lets the view's own measured
        /// size decide. renderedBitmapSize reports the size actually used, which is the target
        /// times resolutionScaleFactor when that factor is positive, e.g. 400 × 300 with factor 2
        /// gives 800 × 600.
        /// </summary>
        public static MemoryStream RenderViewAsBitmapMemoryStream(RiaSession session, ViewModel contextViewModel, BitmapEncoderKind renderTarget, long width, long height, string ietfLanguageTag, bool tryKeepHeight, double resolutionScaleFactor, out Size renderedBitmapSize, string printViewName = "")
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("_MESSAGE_|ViewRenderService_Exception_ServiceNotInitialized");
            }

            MemoryStream stream = null;

            var cultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(ietfLanguageTag);
            LocalizationManager.Instance.CurrentCulture = cultureInfo;
            WpfRenderDispatcher.CurrentCulture = cultureInfo;

            InitWorkspaceMenu(session, contextViewModel.EntityId);

            var targetSize = new Size(System.Math.Max(0L, width), System.Math.Max(0L, height));
            Size resultBitmapSize;
            var exportVisual = GetExportVisual(contextViewModel, targetSize, tryKeepHeight, resolutionScaleFactor, out resultBitmapSize, printViewName);
            WpfRenderDispatcher.Dispatch(() =>
            {
                LocalizationManager.Instance.CurrentCulture = CultureInfo.GetCultureInfoByIetfLanguageTag(ietfLanguageTag);
                stream = InternalRenderViewBitmapMemoryStream(exportVisual, renderTarget, resultBitmapSize);
            });
            Thread.Sleep(0);

            renderedBitmapSize = resultBitmapSize;
            return stream;
        }

        /// <summary>
        /// Renders the visual at the given size and encodes it into a new stream with the encoder
        /// that matches renderTarget, one frame per encoder. On any failure, including an unknown
        /// kind, the stream is closed, the error is logged and the exception is rethrown.
        /// </summary>
        private static MemoryStream InternalRenderViewBitmapMemoryStream(Visual exportVisual, BitmapEncoderKind renderTarget, Size size)
        {
            var stream = new MemoryStream();

            try
            {
                var source = RenderTargetBitmap(exportVisual, size);
                switch (renderTarget)
                {
                    case BitmapEncoderKind.BmpBitmap:
                        var bmpBitmapEncoder = new BmpBitmapEncoder();
                        var bmpBitmapFrame = BitmapFrame.Create(source);
                        bmpBitmapEncoder.Frames.Add(bmpBitmapFrame);
                        bmpBitmapEncoder.Save(stream);
                        break;
                    case BitmapEncoderKind.GifBitmap:
                        var gifBitmapEncoder = new GifBitmapEncoder();
                        var gifBitmapFrame = BitmapFrame.Create(source);
                        gifBitmapEncoder.Frames.Add(gifBitmapFrame);
                        gifBitmapEncoder.Save(stream);
                        break;
                    case BitmapEncoderKind.JpegBitmap:
                        var jpegBitmapEncoder = new JpegBitmapEncoder();
                        var jpegBitmapFrame = BitmapFrame.Create(source);
                        jpegBitmapEncoder.Frames.Add(jpegBitmapFrame);
                        jpegBitmapEncoder.Save(stream);
                        break;
                    case BitmapEncoderKind.PngBitmap:
                        var pngBitmapEncoder = new PngBitmapEncoder();
                        var pngBitmapFrame = BitmapFrame.Create(source);
                        pngBitmapEncoder.Frames.Add(pngBitmapFrame);
                        pngBitmapEncoder.Save(stream);
                        break;
                    case BitmapEncoderKind.TiffBitmap:
                        var tiffBitmapEncoder = new TiffBitmapEncoder();
                        var tiffBitmapFrame = BitmapFrame.Create(source);
                        tiffBitmapEncoder.Frames.Add(tiffBitmapFrame);
                        tiffBitmapEncoder.Save(stream);
                        break;
                    case BitmapEncoderKind.WmpBitmap:
                        var wmpBitmapEncoder = new WmpBitmapEncoder();
                        var wmpBitmapFrame = BitmapFrame.Create(source);
                        wmpBitmapEncoder.Frames.Add(wmpBitmapFrame);
                        wmpBitmapEncoder.Save(stream);
                        break;
                    default:
                        throw new ArgumentException($"Unknown CoreComponent.CoreViewDatas.BitmapEncoderKind '{renderTarget}'", "renderTarget");
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                stream.Close();
                throw;
            }

            stream.Close();

            return stream;
        }

        /// <summary>
        /// With scale 1 and 96 DPI, one WPF unit maps to one pixel, so the bitmap's pixel size is
        /// the given size truncated toward zero, e.g. 800.7 × 600.2 becomes 800 × 600.
        /// </summary>
        private static RenderTargetBitmap RenderTargetBitmap(Visual visual, Size targetSize)
        {
            var scale = 1d;
            double dpiX = DEFAULT_WPF_DPI;
            double dpiY = DEFAULT_WPF_DPI;
            var resultBitmap = new RenderTargetBitmap((int)(targetSize.Width * scale), (int)(targetSize.Height * scale), dpiX, dpiY, PixelFormats.Pbgra32);

            resultBitmap.Render(visual);
            return resultBitmap;
        }

        /// <summary>
        /// Looks up the view in the application resources, using a non-empty printViewName as the
        /// resource key and otherwise the view model's runtime Type. A missing resource, or one
        /// that is not a Control, raises an exception that names the key. The view gets the view
        /// model as its DataContext, and BuildExportVisual then measures, scales and arranges it.
        /// </summary>
        private static Visual GetExportVisual(ViewModel viewModel, Size targetSize, bool tryKeepHeight, double resolutionScaleFactor, out Size resultSize, string printViewName = "")
        {
            Control view = null;

            WpfRenderDispatcher.Dispatch(() =>
            {
                object fullViewName;
                if (!string.IsNullOrEmpty(printViewName))
                {
                    fullViewName = printViewName;
                }
                else
                {
                    fullViewName = viewModel.GetType();
                }
                view = Application.Current.TryFindResource(fullViewName) as Control;

                if (view == null)
                    throw new Exception($"There is no view for view model type '{fullViewName}'.");
                view.DataContext = viewModel;
            });

            var exportVisual = BuildExportVisual(view, targetSize, tryKeepHeight, resolutionScaleFactor, out resultSize);

            return exportVisual;
        }

        /// <summary>
        /// First measures with unlimited space to learn the view's natural size. A view that
        /// implements IViewExportInterceptor may adjust itself after that first measure and is then
        /// measured again, so DesiredSize reflects the change.
        /// </summary>
        private static Visual BuildExportVisual(FrameworkElement view, Size targetSize, bool tryKeepHeight, double resolutionScaleFactor, out Size resultSize)
        {
            var infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            WpfRenderDispatcher.Dispatch(() =>
            {
                view.Measure(infiniteSize);
            });

            var exportInterceptor = view as IViewExportInterceptor;

            if (exportInterceptor != null)
            {
                WpfRenderDispatcher.Dispatch(() =>
                {
                    exportInterceptor.OnPostMeasurePreRender(targetSize, tryKeepHeight);
                });

                WpfRenderDispatcher.Dispatch(() =>
                {
                    view.Measure(infiniteSize);
                });
            }

            var renderedSize = targetSize;

            // default height is 12px greater than presetning height
            WpfRenderDispatcher.Dispatch(() =>
            {
                // Fixes the width at the natural width and the height at 12 less than the natural
                // height, so the later measure and arrange keep the content to exactly that size.
                view.MinWidth = view.DesiredSize.Width;
                view.MaxWidth = view.DesiredSize.Width;
                view.MinHeight = view.DesiredSize.Height - 12;
                view.MaxHeight = view.DesiredSize.Height - 12;

                var providedTargetSize = targetSize;
                // A zero or negative dimension, such as a bitmap call with 0 or a clamped negative
                // value, replaces both dimensions with the natural size, which gives a scale of 1
                // below.
                if (providedTargetSize.Height <= 0 || providedTargetSize.Width <= 0)
                {
                    // Fit onto one page -> enlarge ViewTargetSize, because other target size is undefined
                    providedTargetSize = new Size(view.DesiredSize.Width, view.DesiredSize.Height);
                }

                double scale;
                // With tryKeepHeight only the height limits the scale: a view shorter than the
                // target keeps scale 1, and a taller one shrinks, e.g. natural height 300 into 200
                // gives 0.667. Otherwise the smaller of the two ratios makes both dimensions fit:
                // 400 × 300 into 200 × 200 gives min(0.5, 0.667) = 0.5.
                if (tryKeepHeight)
                {
                    if (view.DesiredSize.Height < providedTargetSize.Height)
                        scale = 1;
                    else
                    {
                        scale = providedTargetSize.Height / view.DesiredSize.Height;
                    }
                }
                else
                {
                    scale = System.Math.Min(
                        providedTargetSize.Width / view.DesiredSize.Width,
                        providedTargetSize.Height / view.DesiredSize.Height);
                }

                // A view with zero natural size gives 0/0 = NaN, which falls back to 1.
                if (double.IsNaN(scale))
                {
                    scale = 1;
                }

                // A positive factor enlarges both the target area and the scale, so the same
                // layout is drawn with more pixels; a factor of 0 or less leaves both unchanged.
                if (resolutionScaleFactor > 0)
                {
                    providedTargetSize.Width *= resolutionScaleFactor;
                    providedTargetSize.Height *= resolutionScaleFactor;
                    scale *= resolutionScaleFactor;
                }

                // The scale is applied as a LayoutTransform so it takes part in measure and
                // arrange; the arranged target size, not the natural size, becomes resultSize.
                var layoutTransformGroup = new TransformGroup();
                layoutTransformGroup.Children.Add(new ScaleTransform(scale, scale));
                view.LayoutTransform = layoutTransformGroup;
                view.Measure(providedTargetSize);
                view.Arrange(new Rect(providedTargetSize));
                renderedSize = providedTargetSize;
            });

            resultSize = renderedSize;
            return view;
        }

        /// <summary>
        /// Hosts the visual in a ContentPresenter whose clip rectangle starts at (x, y) and spans
        /// width × height; ClipToBounds also clips to the presenter's own layout bounds.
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
