/*
 * Adds a new mapping to the import view's ReqIfMappings, gives it a localized default name made
 * unique against all existing mapping names, and selects it.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
   using System.Linq;
   using System.Collections.Generic;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel.Commands;
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

   [CommandPosition(1300)]
   [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
   public class ReqIfImportDialogImportViewCreateMappingCommand : ViewModelCommand<ReqIfImportDialogImportViewModel>
   {
      public override void Execute(ReqIfImportDialogImportViewModel contextViewModel, object contextView)
      {
         var createdMapping = contextViewModel.CreateItemInReqIfMappings();
         // The names are read after the item has been created, so the new item takes part with
         // whatever name it starts with.
         createdMapping.Name = GetUniqueMappingName(contextViewModel.ReqIfMappings.Select(cur => cur.Name));
         contextViewModel.SelectedMapping = createdMapping;
      }

      private string GetUniqueMappingName(IEnumerable<string> existingNames)
      {
         var defaultName = LocalizationService.Localize("ReqIfDialog_NewMappingName");
         if (!existingNames.Contains(defaultName))
         {
            return defaultName;
         }

         // Suffixes start at 1 and count up until a free name is found. For example, with a
         // default name X where X and "X (1)" already exist, "X (1)" is tried and rejected, and "X
         // (2)" is returned.
         var count = 1;
         while (true)
         {
            var newName = string.Format("{0} ({1})", defaultName, count);
            if (!existingNames.Contains(newName))
            {
               return newName;
            }
            ++count;
         }
      }
   }
}
