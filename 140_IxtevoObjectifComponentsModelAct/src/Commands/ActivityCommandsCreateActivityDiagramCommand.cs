/*
 * Command on model activities that creates an activity diagram through a dialog and can then open
 * the new diagram's window. The generic base runs the dialog and creation. The overrides here
 * decide redirection, whether to go on to the window, and where the window is shown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(300)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity")]
   [CommandCreatingTypes("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
   public class ActivityCommandsCreateActivityDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<ActivityDiagramDialogModel, ActivityDiagramWindowModel>, IGenericConfigurableCommand
   {
      public override bool IsViewModelCommandRedirected (ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
      {
         // Passes the context entity id, the "ActivityDiagram" type name and the modifier-key
         // state to the shared extension. Both the return value and the out command come straight
         // from that call.
         return DefaultCommandExtension.IsCreateViewModelCommandRedirected (contextViewModel, DevianceContextEntityId, "ActivityDiagram", areModifierKeysPressed, out redirectionCommand);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      protected override void ShowViewToProceed(ActivityDiagramWindowModel viewModelToProceed)
      {
         // A null window model is skipped, so nothing is opened in the document content host.
         if (viewModelToProceed != null)
         {
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
         }
      }

      public override bool CanProceed(ViewModel contextViewModel, ActivityDiagramDialogModel dialogModel)
      {
         // Only the dialog's OpenDiagram flag decides the answer; no other dialog value and not
         // the context view model are looked at.
         bool result = dialogModel.OpenDiagram;
         return result;
      }
   }
}
