/*
 * Gives a dashboard item a settable numeric position.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Interfaces
{
   public interface IDashboardItem
   {
      long Position { get; set; }
   }
}
