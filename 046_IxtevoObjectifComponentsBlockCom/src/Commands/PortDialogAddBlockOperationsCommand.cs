/*
 * Lets a port dialog choose which Block operations it is linked to, with candidates supplied from
 * the service and operation named by ModelServiceId and OperationId. SetupDialog ticks each
 * candidate already linked to the port, and ProcessSelection then reconciles the port's
 * relationship collection against the ticks, adding and removing links. Candidates are matched to
 * existing links by operation id, ignoring version.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Adds new Block operation(s) from selection (SelectBlockDialogModel) to a portdialog (PortDialogModel).
    /// </summary>
    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PortDialogAddBlockOperationsCommand : SelectFromDialogAndProcessCmd<PortDialogModel, SelectPortOperationsDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService";

        protected override string OperationId => "QuerySelectBlockOperations";

        public override System.Collections.Generic.IEnumerable<ViewModel> ProcessSelection(PortDialogModel contextViewModel, SelectPortOperationsDialogModel dialogModel)
        {
            foreach (var selectBlockOperationViewModel in dialogModel.SubElements.OfType<SelectBlockOperationViewModel>())
            {
                var blockOperationRship = GetExistingBlockOperationRships(contextViewModel, selectBlockOperationViewModel);

                // Only changed ticks act: an unticked candidate with a link is removed, a ticked
                // one without a link is added, and the other two cases leave the port unchanged.
                // For example, with links to A and B, keeping A ticked, unticking B and ticking C
                // removes B, adds C and leaves A.
                if (selectBlockOperationViewModel.IsSelected == false && blockOperationRship != null)
                {
                    //remove
                    contextViewModel.RemoveItemFromChildPortBlockOperationRships(blockOperationRship);
                }
                else if (selectBlockOperationViewModel.IsSelected && blockOperationRship == null)
                {
                    //add
                    var portBlockOperationRshipViewModel = contextViewModel.CreateItemInChildPortBlockOperationRships(true);

                    portBlockOperationRshipViewModel.BlockOperationId = selectBlockOperationViewModel.EntityId;
                    portBlockOperationRshipViewModel.BlockOperationName = selectBlockOperationViewModel.Name;
                    // The candidate's OwnerEntityId becomes BlockId, so the link records the
                    // owning block as well as the operation.
                    portBlockOperationRshipViewModel.BlockId = selectBlockOperationViewModel.OwnerEntityId;
                    portBlockOperationRshipViewModel.StereoTypeId = selectBlockOperationViewModel.StereoTypeId;
                    portBlockOperationRshipViewModel.StereoTypeName = selectBlockOperationViewModel.StereoTypeName;

                    ViewModelCache.CacheViewModel(portBlockOperationRshipViewModel);
                }
            }

            // All changes are made directly on the port dialog, and null is returned instead of a
            // list of view models.
            return null;
        }

        protected override void SetupDialog(PortDialogModel contextViewModel, SelectPortOperationsDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            foreach (var selectBlockOperationViewModel in dialogModel.SubElements.OfType<SelectBlockOperationViewModel>())
            {
                selectBlockOperationViewModel.IsSelected = GetExistingBlockOperationRships(contextViewModel, selectBlockOperationViewModel) != null;
            }
        }

        private static PortBlockOperationRshipViewModel GetExistingBlockOperationRships(PortDialogModel contextViewModel, SelectBlockOperationViewModel elementToSearch)
        {
            // EqualsIgnoreVersion lets a link match a candidate whose id differs only in version,
            // and when several links share an operation the first one wins.
            return contextViewModel.ChildPortBlockOperationRships.FirstOrDefault(rsh => rsh.BlockOperationId.EqualsIgnoreVersion(elementToSearch.EntityId));
        }

        public override void Execute(PortDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
