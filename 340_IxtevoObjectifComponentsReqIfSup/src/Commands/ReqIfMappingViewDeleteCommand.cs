/*
 * Deletes a ReqIF mapping after a confirmation whose caption and question are localized, with
 * English fallbacks. The question text depends on whether the mapping is in use. Mappings that
 * have an entity id go through the base delete. Unsaved mappings are instead removed from the
 * mapping list of their parent import or export view. The work runs under a wait cursor.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
      [CommandPosition(200)]
   public class ReqIfMappingViewDeleteCommand : DeleteViewCmd<ReqIfMappingViewModel>
   {
      protected override bool GetExecuteAsync(ReqIfMappingViewModel contextViewModel)
      {
         return base.GetExecuteAsync(contextViewModel);
      }

      public override bool CanExecute(ReqIfMappingViewModel contextViewModel)
      {
         return base.CanExecute(contextViewModel);
      }

      protected override string GetConfirmCaption(ReqIfMappingViewModel contextViewModel, object contextView)
      {
         string retVal = LocalizationService.Localize("ReqIfMappingViewDeleteCommand_ConfirmCaption");
         // A localized string starting with "@" is treated as an unresolved key, and the fixed
         // English text is used instead.
         if (retVal.StartsWith("@"))
         {
            retVal = "Delete element";
         }
         return retVal;
      }

      protected override string GetConfirmQuestion(ReqIfMappingViewModel contextViewModel, object contextView)
      {
         string retVal = string.Empty;
         // A mapping that is in use gets a different question key. Both keys share the same
         // fallback text below.
         if(contextViewModel.IsInUse)
         {
            retVal = LocalizationService.Localize("ReqIfMappingViewDeleteCommand_ConfirmQuestion_InUse");
         }
         else
         {
            retVal = LocalizationService.Localize("ReqIfMappingViewDeleteCommand_ConfirmQuestion");
         }

         if (retVal.StartsWith("@"))
         {
            retVal = "Are you sure you want to delete the reqif mapping {0}?";
         }

         // The mapping name is inserted at {0}. A localized text without {0} shows no name.
         return string.Format(retVal, contextViewModel.Name);
      }

      
      public override void Execute(ReqIfMappingViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override void DeleteViewModel(ReqIfMappingViewModel contextViewModel, bool executeAsync)
      {
         try
         {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ReqIfMappingViewModel));
            // A null EntityId marks a mapping that was never stored, so it is only removed from
            // its parent's list. If the parent is neither an import nor an export exchange view,
            // nothing is removed.
            if (contextViewModel.EntityId != null)
            {
               base.DeleteViewModel(contextViewModel, executeAsync);
            }
            else if (contextViewModel.ParentViewModel is ReqIfImportDialogImportViewModel)
            {
               ((ReqIfImportDialogImportViewModel)contextViewModel.ParentViewModel).RemoveItemFromReqIfMappings(contextViewModel);
            }
            else if (contextViewModel.ParentViewModel is ReqIfExportDialogExchangeViewModel)
            {
               ((ReqIfExportDialogExchangeViewModel)contextViewModel.ParentViewModel).RemoveItemFromReqIfMappings(contextViewModel);
            }
         }
         finally
         {
            ViewModelService.CursorService.ResetOverrideCursor();
         }
      }
   }
}
