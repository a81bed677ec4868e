/*
 * Lists the states a dashboard item can be in, from Initialized to ReadOnly.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration
{
   public enum DashBoardItemStatus
   {
      Initialized,
      Loading,
      Failed,
      Loaded,
      Desynchronized,
      ReadOnly
   }
}
