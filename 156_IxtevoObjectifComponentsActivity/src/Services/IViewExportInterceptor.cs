/*
 * A hook that is given the target size between measuring and rendering during a view export.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
   public interface IViewExportInterceptor
   {
      void OnPostMeasurePreRender(Size targetSize, bool alwaysUpdateHourWidth);
   }
}
