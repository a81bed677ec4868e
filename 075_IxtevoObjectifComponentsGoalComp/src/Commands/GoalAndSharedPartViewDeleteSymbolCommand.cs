/*
 * The symbol-deleting counterpart of GoalAndSharedPartViewDeleteCommand, built on
 * DeleteMultiEdgeSharedPartSymbolCommand for GoalAndSharedPartViewModel. It has the same localized
 * caption and question with English fallbacks. It has the same EdgeModelService ServiceId. It has
 * the same four merge hooks, and each hook passes the sibling edge part and its own name to a
 * four-argument base Execute. Execute only calls the base, so the deletion flow belongs to the
 * base class.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;

    using System;

    public class GoalAndSharedPartViewDeleteSymbolCommand :
        DeleteMultiEdgeSharedPartSymbolCommand<GoalAndSharedPartViewModel>
    {
        protected override string GetConfirmCaption(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView
        ) {
            // Uses its own localization key; a result beginning with "@" falls back to "Delete
            // element".
            string ret = LocalizationService.Localize("GoalAndSharedPartViewDeleteSymbolCommand_ConfirmCaption");
            if (ret.StartsWith("@")) {
                ret = "Delete element";
            }
            return ret;
        }

        protected override string GetConfirmQuestion(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalAndSharedPartViewDeleteSymbolCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                // The fallback has no {0}, and the text is returned without formatting, so no
                // element name appears.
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

        protected override string ServiceId {
            get {
                // The same fully qualified EdgeModelService name as the other multi-edge delete
                // commands here.
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";
            }
        }

        protected override void MergeToTopmostSharedPart(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // The operation string matches the method name; the other three hooks pass
            // "MergeToInnerSharedPart", "MergeToSimpleEdge" and "MergeToUniquePart" in the same
            // way.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Hands the sibling part on unchanged.
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Hands the sibling part on unchanged.
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(
            GoalAndSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Hands the sibling part on unchanged.
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
