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
