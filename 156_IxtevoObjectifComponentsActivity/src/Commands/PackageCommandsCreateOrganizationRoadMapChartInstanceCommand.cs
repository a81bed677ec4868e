/*
 * A generic create command, registered for package entities, for OrganizationRoadMapChartInstance
 * at position 1000. Unlike the resource chart command, Execute does not call the base command. It
 * builds the dialog model itself and shows it.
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
   [CommandCreatingTypes(typeof(OrganizationRoadMapChartInstance))]
   [CommandPosition(1000)]
   [GenericeCommandForEntityType(typeof(IPackage))]
   public class PackageCommandsCreateOrganizationRoadMapChartInstanceCommand : GenericCreateViewWithDialogCmd<OrganizationRoadMapChartInstanceDialogModel>
   {
      protected override bool GetExecuteAsync(ViewModel contextViewModel, OrganizationRoadMapChartInstanceDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         // The dialog model is initialised from the context view model to DialogModelQueryDepth
         // and shown directly. Any steps base.Execute would take are skipped.
         OrganizationRoadMapChartInstanceDialogModel dialogModel = ViewModelService.InitViewModel<OrganizationRoadMapChartInstanceDialogModel>(contextViewModel, DialogModelQueryDepth);
         ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
      }
   }
}
