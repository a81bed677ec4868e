/*
 * Reacts to the selection of a stereotype node by loading its details into the
 * SystemStereoTypesViewModel at the top of the tree. It climbs parents until it leaves the
 * stereotype nodes and queries details only when they differ from the ones already shown. Every
 * path returns Unhandled.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Handlers
{
    public class StereoTypeWindowSelectStereoTypeStateMachine : SelectStateMachine
    {
        /// <summary>
        /// Handles the selected Item changed event.
        /// </summary>
        /// <param name="semanticEventParams">The semantic event parameters.</param>
        [SemanticEventHandler(SemanticEvents.SelectedItemChanged)]
        public override HandlerResponse SelectedItemChanged(BaseSemanticEventParams semanticEventParams)
        {
            if (semanticEventParams.ViewModel is not SystemStereoTypeViewModel stereoTypeViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            // Climbs ParentViewModel while the node is a stereotype. The first ancestor that is
            // not a stereotype, or null, becomes root.
            ViewModel root = stereoTypeViewModel;
            while (root is SystemStereoTypeViewModel systemStereotype)
            {
                root = systemStereotype.ParentViewModel;
            }

            if (root is not SystemStereoTypesViewModel systemStereoTypesViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            // Matching ids mean these details are already shown, so no new query is made.
            if (systemStereoTypesViewModel.SelectedStereoTypeDetails != null &&
                systemStereoTypesViewModel.SelectedStereoTypeDetails.EntityId != null
                && systemStereoTypesViewModel.SelectedStereoTypeDetails.EntityId.Equals(stereoTypeViewModel.EntityId))
            {
                return HandlerResponse.Unhandled;
            }

            systemStereoTypesViewModel.SelectedStereoTypeDetails = ViewModelService.QueryViewModel<StereoTypeDetailViewModel>(stereoTypeViewModel);

            return HandlerResponse.Unhandled;
        }
    }
}
