/*
 * A generic create command, registered for package entities, that creates
 * OrganizationResourceChartInstance elements through OrganizationResourceChartInstanceDialogModel
 * at position 900. Both overrides pass straight to GenericCreateViewWithDialogCmd, so all of its
 * behaviour comes from that base class.
 */
using Microsoft.VisualBasic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
   [CommandCreatingTypes(typeof(OrganizationResourceChartInstance))]
   [CommandPosition(900)]
   [GenericeCommandForEntityType(typeof(IPackage))]
   public class PackageCommandsCreateOrganizationResourceChartInstanceCommand : GenericCreateViewWithDialogCmd<OrganizationResourceChartInstanceDialogModel>
   {
      /// <summary>
      /// Delegates unchanged to the base command; the override adds no logic.
      /// </summary>
      protected override bool GetExecuteAsync(ViewModel contextViewModel, OrganizationResourceChartInstanceDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }
   }
}
