/*
 * A delete command for an activity port. It picks a localized caption and question depending on
 * whether the port is an input or an output. The question names both the port's element and the
 * owning activity. After the base delete runs, it refreshes the owning ActivityWithPortsViewModel.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandPosition(1300), CommandRequiredAccessRight(AccessKind.Delete), IsSessionContextIndependent]
   public class ActivityWithPortsActivityPortViewRemoveActivityPortCommand : DeleteViewCmd<ActivityWithPortsActivityPortViewModel>
   {
      protected override string GetConfirmCaption(ActivityWithPortsActivityPortViewModel contextViewModel, object contextView)
      {
         return contextViewModel.IsInput
                   ? LocalizationService.Localize("ActivityWithPorts_RemoveInput")
                   : LocalizationService.Localize("ActivityWithPorts_RemoveOutput");
      }

      protected override string GetConfirmQuestion(ActivityWithPortsActivityPortViewModel contextViewModel, object contextView)
      {
         // The parent must be an ActivityWithPortsViewModel; otherwise the as-cast yields null and
         // reading Name throws.
         string activityWithPortsName = (contextViewModel.ParentViewModel as ActivityWithPortsViewModel).Name;
         // The message is built with the element name and the activity name filled in, and the
         // built text is then passed to Localize.
         return LocalizationService.Localize(contextViewModel.IsInput
                                                ? LocalizationService.BuildMessage("ActivityWithPorts_MsgBoxQuestion_RemoveInput", contextViewModel.ElementName, activityWithPortsName)
                                                : LocalizationService.BuildMessage("ActivityWithPorts_MsgBoxQuestion_RemoveOutput", contextViewModel.ElementName, activityWithPortsName));
      }

      public override void Execute(ActivityWithPortsActivityPortViewModel contextViewModel, object contextView)
      {
         // The parent is read before the delete and refreshed after it, so the activity's port
         // lists reflect the removal.
         ActivityWithPortsViewModel parent = contextViewModel.ParentViewModel as ActivityWithPortsViewModel;
         base.Execute(contextViewModel, contextView);
         ViewModelService.RefreshViewModel(parent);
      }
   }
}
