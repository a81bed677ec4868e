/*
 * Declares one callback, OnPostMeasurePreRender, which receives a WPF target Size.
 */
using System.Windows;
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces
{
   public interface IViewExportInterceptor
   {
      void OnPostMeasurePreRender(Size targetSize);
   }
}
