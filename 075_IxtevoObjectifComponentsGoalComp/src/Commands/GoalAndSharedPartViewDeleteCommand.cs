/*
 * Deletes a shared part of a multi-edge for GoalAndSharedPartViewModel on top of
 * DeleteMultiEdgeSharedPartCommand. The class adds localized confirmation texts and a ServiceId
 * string naming an edge model service. It also overrides four merge hooks. Each hook forwards to a
 * four-argument base Execute, passing the sibling GraphEdgePartViewModel and the hook's own name
 * as a string. Which hook runs, and when, is decided by the base class. This class only maps each
 * hook to its operation name.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    using System;

    /// <summary>
    /// Unlike the view delete commands, this class carries no CommandPosition attribute.
    /// </summary>
    public class GoalAndSharedPartViewDeleteCommand :
        DeleteMultiEdgeSharedPartCommand<GoalAndSharedPartViewModel>
    {
        protected override string GetConfirmCaption(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalAndSharedPartViewDeleteCommand_ConfirmCaption");
            if (ret.StartsWith("@")) {
                ret = "Delete element";
            }
            return ret;
        }

        protected override string GetConfirmQuestion(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalAndSharedPartViewDeleteCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                // This question has no placeholder and is returned without string.Format, so the
                // element's name is not shown.
                ret = "Are you sure you want to delete this and relationship?";
            }
            return ret;
        }

        public override void Execute(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView
        ) {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Returns a fully qualified EdgeModelService name, fixed for every instance.
        /// </summary>
        protected override string ServiceId {
            get {
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";
            }
        }

        protected override void MergeToTopmostSharedPart(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // The operation string equals this method's name; each of the three hooks below
            // follows the same one-to-one pattern.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Forwards the sibling part with the operation name "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Forwards the sibling part with the operation name "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Forwards the sibling part with the operation name "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
