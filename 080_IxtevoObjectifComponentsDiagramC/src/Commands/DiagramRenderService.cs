using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands
{
  /// <summary>
  /// This service encapsulates model related "Create a diagram output...? operations.
  /// aka RenderDiagram
  /// </summary>
  public static class DiagramRenderService
  {
    /// <summary>
    /// name of the service
    /// </summary>
    const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

    /// <summary>
    /// name of the operation to render png
    /// </summary>
    const string RENDERPNG_OPERATION_ID = "RenderDiagramAsBitmap";

    /// <summary>
    /// WPF lays out in units of 1/96 inch; at 96 dpi one layout unit is one bitmap pixel
    /// </summary>
    const int DEFAULT_WPF_DPI = 96;

    /// <summary>
    /// dispatcher of the STA thread on which the server builds and renders the diagram views
    /// </summary>
    static readonly Lazy<Dispatcher> RenderDispatcher = new Lazy<Dispatcher>(StartRenderThread);

    /// <summary>
    /// starts the render thread ahead of the first rendering (the server calls it at start-up)
    /// </summary>
    public static void ForceInitialize()
    {
      Dispatcher dispatcher = RenderDispatcher.Value;
    }

    private static Dispatcher StartRenderThread()
    {
      Dispatcher dispatcher = null;
      using (var started = new ManualResetEvent(false))
      {
        var renderThread = new Thread(() =>
        {
          dispatcher = Dispatcher.CurrentDispatcher;
          started.Set();
          Dispatcher.Run();
        });
        // WPF views need a single-threaded apartment; as a background thread it never keeps the server alive
        renderThread.SetApartmentState(ApartmentState.STA);
        renderThread.Name = "DiagramRenderThread";
        renderThread.IsBackground = true;
        renderThread.Start();
        started.WaitOne();
      }
      return dispatcher;
    }

    /// <summary>
    /// renders the diagram of the given view data into a bitmap stream (server side of RenderDiagramAsBitmap)
    /// </summary>
    /// <param name="diagramViewData"> the diagram to render </param>
    /// <param name="bitmapEncoder"> the bitmap encoder </param>
    /// <param name="scalingFactor"> with ScalingPriorityKind.Factor: the factor applied to the diagram's own size </param>
    /// <param name="width"> with ScalingPriorityKind.Resolution: the width the diagram is fitted into </param>
    /// <param name="height"> with ScalingPriorityKind.Resolution: the height the diagram is fitted into </param>
    /// <param name="scalingPriority"> which of factor or width and height applies </param>
    /// <param name="languageAsIetfTag"> the language </param>
    /// <returns>the encoded bitmap</returns>
    public static MemoryStream RenderDiagramAsBitmapMemoryStream(ViewData diagramViewData, Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind bitmapEncoder, double scalingFactor, long width, long height, Objectif.Components.DiagramComponent.DiagramViewDatas.ScalingPriorityKind scalingPriority, string languageAsIetfTag)
    {
      // Throws for an unknown tag before any view is built
      CultureInfo culture = CultureInfo.GetCultureInfoByIetfLanguageTag(languageAsIetfTag);
      MemoryStream stream = new MemoryStream();

      RenderDispatcher.Value.Invoke(new Action(() =>
      {
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;

        // The view is looked up by the view model type, as the view service does
        DiagramViewModel diagramViewModel = ViewModelFactory.CreateViewModel<DiagramViewModel>(null, diagramViewData);
        object viewResource = Application.Current == null ? null : Application.Current.TryFindResource(diagramViewModel.GetType());
        FrameworkElement view = viewResource is DataTemplate
          ? new ContentControl { Content = diagramViewModel, ContentTemplate = (DataTemplate)viewResource }
          : viewResource as FrameworkElement;
        if (view == null)
        {
          throw new Exception(string.Format("There is no view for view model type '{0}'.", diagramViewModel.GetType()));
        }
        view.DataContext = diagramViewModel;
        view.Language = XmlLanguage.GetLanguage(languageAsIetfTag);
        view.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        Size diagramSize = view.DesiredSize;

        // Resolution fits the diagram uniformly into width by height; a width or height of 0 or less keeps its own size
        double scale = scalingFactor;
        if (scalingPriority == Objectif.Components.DiagramComponent.DiagramViewDatas.ScalingPriorityKind.Resolution)
        {
          scale = width <= 0 || height <= 0 ? 1 : Math.Min(width / diagramSize.Width, height / diagramSize.Height);
        }
        Size bitmapSize = new Size(diagramSize.Width * scale, diagramSize.Height * scale);
        view.LayoutTransform = new ScaleTransform(scale, scale);
        view.Measure(bitmapSize);
        view.Arrange(new Rect(bitmapSize));
        view.UpdateLayout();

        RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(bitmapSize.Width), (int)Math.Ceiling(bitmapSize.Height), DEFAULT_WPF_DPI, DEFAULT_WPF_DPI, PixelFormats.Pbgra32);
        bitmap.Render(view);
        BitmapEncoder encoder = CreateBitmapEncoder(bitmapEncoder);
        encoder.Frames.Add(BitmapFrame.Create(bitmap));
        encoder.Save(stream);
      }));

      return stream;
    }

    private static BitmapEncoder CreateBitmapEncoder(Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind bitmapEncoder)
    {
      switch (bitmapEncoder)
      {
        case Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind.BmpBitmap:
          return new BmpBitmapEncoder();
        case Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind.GifBitmap:
          return new GifBitmapEncoder();
        case Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind.JpegBitmap:
          return new JpegBitmapEncoder();
        case Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind.PngBitmap:
          return new PngBitmapEncoder();
        case Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind.TiffBitmap:
          return new TiffBitmapEncoder();
        case Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind.WmpBitmap:
          return new WmpBitmapEncoder();
        default:
          throw new System.ArgumentException(string.Format("Unknown CoreComponent.CoreViewDatas.BitmapEncoderKind '{0}'", bitmapEncoder), "bitmapEncoder");
      }
    }

    /// <summary>
    /// operation to generate a "bitmap" based on scaling factor
    /// </summary>
    /// <param name="diagramViewModel"> the diagram to render </param>
    /// <param name="bitmapEncoder"> the bitmap encoder </param>
    /// <param name="scalingFactor"> the scaling factor </param>
    /// <param name="languageAsIetfTag"> the language </param>
    /// <returns>result of the operation</returns>
    public static DiagramBitmapViewModel RenderDiagramAsBitmap(DiagramViewModel diagramViewModel, Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind bitmapEncoder, double scalingFactor, string languageAsIetfTag)
    {
      // Check given parameters
      if (!Enum.IsDefined(typeof(Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind), bitmapEncoder))
      {
        throw new System.ArgumentException(string.Format("Unknown CoreComponent.CoreViewDatas.BitmapEncoderKind '{0}'", bitmapEncoder), "bitmapEncoder");
      }
      if (scalingFactor <= 0)
      {
        // Zero and negative factors are rejected; a factor of 2.0 asks for an image twice the
        // diagram's natural size.
        throw new System.ArgumentOutOfRangeException("scalingFactor", scalingFactor, "Must be greater than 0.0");
      }

      // Check language
      // this line will trigger an exception if there is a bad tag, else it will have no effect
      System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(languageAsIetfTag);

      // Create wrapping view model
      QueryRenderDiagramInformationModel renderInformationModel = new QueryRenderDiagramInformationModel();
      // The server reads ScalingPriority to decide which inputs apply. Width and Height set to -1
      // mark them as unused in this factor mode.
      renderInformationModel.InitNew(null);
      renderInformationModel.DiagramViewDataId = diagramViewModel.ViewDataId;
      renderInformationModel.BitmapEncoder = bitmapEncoder;
      renderInformationModel.Factor = scalingFactor;
      renderInformationModel.Width = -1;
      renderInformationModel.Height = -1;
      renderInformationModel.ScalingPriority = Objectif.Components.DiagramComponent.DiagramViewDatas.ScalingPriorityKind.Factor;
      renderInformationModel.IetfLanguageTag = languageAsIetfTag;

      // Make service call
      DiagramBitmapViewModel bitmap = (DiagramBitmapViewModel)ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, RENDERPNG_OPERATION_ID, renderInformationModel, renderInformationModel, new List<ViewModel>(), false);

      // add the diagram name to the bitmap for export purposes
      bitmap.DiagramName = (string)diagramViewModel.GetType().GetProperty("Name").GetValue(diagramViewModel, null);

      return bitmap;
    }

    /// <summary>
    /// operation to generate a "bitmap" based on a given size
    /// </summary>
    /// <param name="diagramViewModel"> the diagram to render </param>
    /// <param name="bitmapEncoder"> the bitmap encoder </param>
    /// <param name="width"> the width  of the bitmap</param>
    /// <param name="height"> the height of the bitmap </param>
    /// <param name="languageAsIetfTag"> the language </param>
    /// <returns>result of the operation</returns>
    public static DiagramBitmapViewModel RenderDiagramAsBitmap(DiagramViewModel diagramViewModel, Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind bitmapEncoder, int width, int height, string languageAsIetfTag)
    {
      // Check given parameters
      if (!Enum.IsDefined(typeof(Objectif.Components.CoreComponent.CoreViewDatas.BitmapEncoderKind), bitmapEncoder))
      {
        throw new System.ArgumentException(string.Format("Unknown CoreComponent.CoreViewDatas.BitmapEncoderKind '{0}'", bitmapEncoder), "bitmapEncoder");
      }
      // Both sizes must be at least 1, e.g. width 800 and height 600; a Factor of -1 marks it as
      // unused in this size mode.
      if (width <= 0)
      {
        throw new System.ArgumentOutOfRangeException("width", width, "Must be greater than 0");
      }
      if (height <= 0)
      {
        throw new System.ArgumentOutOfRangeException("height", height, "Must be greater than 0");
      }
      // Check language
      // this line will trigger an exception if there is a bad tag, else it will have no effect
      System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag(languageAsIetfTag);

      // Create wrapping view model
      QueryRenderDiagramInformationModel renderInformationModel = new QueryRenderDiagramInformationModel();
      renderInformationModel.InitNew(null);
      renderInformationModel.DiagramViewDataId = diagramViewModel.ViewDataId;
      renderInformationModel.BitmapEncoder = bitmapEncoder;
      renderInformationModel.Factor = -1;
      renderInformationModel.Width = width;
      renderInformationModel.Height = height;
      // Resolution priority makes the server fit the diagram to Width by Height instead of scaling it by
      // a factor.
      renderInformationModel.ScalingPriority = Objectif.Components.DiagramComponent.DiagramViewDatas.ScalingPriorityKind.Resolution;
      renderInformationModel.IetfLanguageTag = languageAsIetfTag;

      // Make service call
      DiagramBitmapViewModel bitmap = (DiagramBitmapViewModel)ViewModelService.ExecuteOperation(MODEL_SERVICE_ID, RENDERPNG_OPERATION_ID, renderInformationModel, renderInformationModel, new List<ViewModel>(), false);

      // add the diagram name to the bitmap for export purposes
      bitmap.DiagramName = (string)diagramViewModel.GetType().GetProperty("Name").GetValue(diagramViewModel, null);

      return bitmap;
    }
  }
}
