/*
 * Edits which flow properties a port dialog links to. The base class gets a selection dialog from
 * BlockService's QuerySelectFlowProperties operation. SetupDialog ticks each listed property that
 * already has a relationship in ChildPortFlowPropertyRships. ProcessSelection then brings that
 * list in line with the final ticks. Listed properties are matched to relationships by entity id
 * with EqualsIgnoreVersion.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
  [CommandPosition(2100)]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class PortDialogAddFlowPropertiesCommand : SelectFromDialogAndProcessCmd<PortDialogModel, SelectFlowPropertiesDialogModel>
  {
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService";

    protected override string OperationId => "QuerySelectFlowProperties";

    protected override void SetupDialog(PortDialogModel contextViewModel,
      SelectFlowPropertiesDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);
      foreach (var flowProperty in dialogModel.FlowProperties)
      {
        // A property is ticked exactly when at least one existing relationship has a matching
        // FlowPropertyId.
        flowProperty.IsSelected = contextViewModel.ChildPortFlowPropertyRships.FirstOrDefault(
          rsh => rsh.FlowPropertyId.EqualsIgnoreVersion(flowProperty.EntityId)) != null;
      }
    }

    public override IEnumerable<ViewModel> ProcessSelection(PortDialogModel contextViewModel, SelectFlowPropertiesDialogModel dialogModel)
    {
      foreach (var selectedFlowProperty in dialogModel.FlowProperties)
      {
        var rsh = contextViewModel.ChildPortFlowPropertyRships.FirstOrDefault(r => r.FlowPropertyId.EqualsIgnoreVersion(selectedFlowProperty.EntityId));
        // There are four cases. An unticked property with a link is removed, and a ticked one
        // without a link gets a new relationship. A ticked property with a link, or an unticked
        // one without, is left untouched, so existing relationships keep their state.
        if (!selectedFlowProperty.IsSelected && rsh != null)
        {
          contextViewModel.RemoveItemFromChildPortFlowPropertyRships(rsh);
        }
        else if (selectedFlowProperty.IsSelected && rsh == null)
        {
          // The new relationship copies the id, the name, and the stereotype name and id from the
          // selected entry, and it is then cached in ViewModelCache.
          var rshViewModel = contextViewModel.CreateItemInChildPortFlowPropertyRships();
          rshViewModel.FlowPropertyId = selectedFlowProperty.EntityId;
          rshViewModel.FlowPropertyName = selectedFlowProperty.Name;
          rshViewModel.FlowPropertyStereoTypeName = selectedFlowProperty.StereoTypeName;
          rshViewModel.FlowPropertyStereoTypeId = selectedFlowProperty.StereoTypeId;
          ViewModelCache.CacheViewModel(rshViewModel);
        }
      }

      // Changes are made directly on the context dialog model, and no view models are returned.
      return null;
    }

    public override void Execute(PortDialogModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
