using System;
using System.Collections.Generic;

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
