/*
 * Deletes a unique part of a multi-edge for GoalAndUniquePartViewModel, built on
 * DeleteMultiEdgeUniquePartCommand. It supplies a localized caption and question with English
 * fallbacks and an EdgeModelService ServiceId. It also supplies four merge hooks, each forwarding
 * the sibling GraphEdgePartViewModel and the hook's own name to a four-argument base Execute.
 * Unlike the shared-part commands, the question is passed through string.Format with
 * GoalAndRelationship.Name.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;

    using System;

    public class GoalAndUniquePartViewDeleteCommand :
        DeleteMultiEdgeUniquePartCommand<GoalAndUniquePartViewModel>
    {
        protected override string GetConfirmCaption(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView
        ) {
            // A result starting with "@" is swapped for "Delete element".
            string ret = LocalizationService.Localize("GoalAndUniquePartViewDeleteCommand_ConfirmCaption");
            if (ret.StartsWith("@")) {
                ret = "Delete element";
            }
            return ret;
        }

        protected override string GetConfirmQuestion(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalAndUniquePartViewDeleteCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                ret = "Are you sure you want to delete this and relationship?";
            }
            // The fallback text contains no {0}, so string.Format returns it unchanged; a
            // localized text that does contain {0} gets GoalAndRelationship.Name inserted, e.g.
            // "Delete {0}?" becomes "Delete Link 1?".
            return string.Format(ret, contextViewModel.GoalAndRelationship.Name);
        }

        public override void Execute(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView
        ) {
            base.Execute(contextViewModel, contextView);
        }

        protected override string ServiceId {
            get {
                // Fixed EdgeModelService name, the same one the shared-part commands return.
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";
            }
        }

        protected override void MergeToTopmostSharedPart(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // The operation name string mirrors the method name, as in the three hooks below.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Forwards the sibling with "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Forwards the sibling with "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Forwards the sibling with "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
