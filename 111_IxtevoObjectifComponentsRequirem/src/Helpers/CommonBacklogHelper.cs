using System;
using System.Windows;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Helpers
{
   /// <summary>
   /// A common helper class for executing nonquick library methods completing various
   /// prebacklog operations.
   /// </summary>
   public static class CommonBacklogHelper
   {
      /// <summary>
      /// Saves the backlog item a grid cell was edited on; a failed save refreshes the item so the
      /// grid shows the stored values again. Anything but a view model is ignored.
      /// </summary>
      public static void UpdateBacklogItem(object backlogItem)
      {
         ViewModel viewModel = backlogItem as ViewModel;
         if (viewModel == null)
            return;

         try
         {
            ViewModelService.UpdateViewModel(viewModel);
         }
         catch (Exception)
         {
            RefreshContext(viewModel);
         }
      }

      /// <summary>
      /// Does nothing for a null view model.
      /// </summary>
      private static void RefreshContext(ViewModel contextViewModel)
      {
         if (contextViewModel == null)
            return;

         // Refreshing is best effort: any exception is swallowed, so callers never see a failure
         // and the view may stay stale.
         try
         {
            ViewModelService.RefreshViewModel(contextViewModel);
         }
         catch (Exception)
         {
            // any problem refreshing the context is simply ignored
         }
      }
   }
}
