/*
 * Delete command on model activities with activity-specific confirmation texts and a reference
 * check before deletion. Caption and question come from localization, each with an English
 * fallback. The element name and referencing elements are looked up by the context entity id
 * through the view-model extension helpers. The other overrides only forward to the base.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
   [CommandPosition(200)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity")]
   public class ActivityCommandsDeleteCommand : GenericDeleteViewCmd
   {
      protected override bool GetExecuteAsync(ViewModel contextViewModel)
      {
         bool result = base.GetExecuteAsync(contextViewModel);
         return result;
      }

      public override bool CanExecute(ViewModel contextViewModel)
      {
         bool result = base.CanExecute(contextViewModel);
         return result;
      }

      protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
      {
         string caption = LocalizationService.Localize("ActivityCommandsDeleteCommand_ConfirmCaption");
         // A localized caption beginning with "@" is replaced by the fixed English caption, so
         // such a value is never returned here.
         if (caption.StartsWith("@"))
         {
            caption = "Delete Activity";
         }

         return caption;
      }

      protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
      {
         string message = LocalizationService.Localize("ActivityCommandsDeleteCommand_ConfirmQuestion");
         // Same rule as the caption: a result starting with "@" gives way to the English question.
         if (message.StartsWith("@"))
         {
            message = "Are you sure you want to delete the activity?";
         }

         return message;
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
      {
         // The name is resolved from DevianceContextEntityId through the extension helper. The
         // return value tells whether a name was found.
         return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
      }

      public override bool DeleteWithReferencesCheck
      {
         get
         {
            // Always true for activities, which goes with TryGetElementNameAndReferences below
            // supplying the references.
            return true;
         }
      }

      public override bool TryGetElementNameAndReferences (ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
      {
         // Fills the element name and the list of referencing elements for the same context entity
         // id in one call.
         return ViewModelExtension.TryGetElementNameAndReferences (contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
      }   }
}
