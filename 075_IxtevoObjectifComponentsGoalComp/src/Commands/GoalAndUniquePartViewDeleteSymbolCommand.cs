/*
 * The symbol-deleting variant for a unique multi-edge part, built on
 * DeleteMultiEdgeUniquePartSymbolCommand for GoalAndUniquePartViewModel. It localizes the caption
 * and question, with English fallbacks. It returns the EdgeModelService ServiceId. It maps each of
 * four merge hooks to a four-argument base Execute that receives the sibling edge part and the
 * hook's name as a string. Execute only defers to the base class.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;

    using System;

    public class GoalAndUniquePartViewDeleteSymbolCommand :
        DeleteMultiEdgeUniquePartSymbolCommand<GoalAndUniquePartViewModel>
    {
        protected override string GetConfirmCaption(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView
        ) {
            // Uses this command's own key; an "@"-prefixed result is replaced by "Delete element".
            string ret = LocalizationService.Localize("GoalAndUniquePartViewDeleteSymbolCommand_ConfirmCaption");
            if (ret.StartsWith("@")) {
                ret = "Delete element";
            }
            return ret;
        }

        protected override string GetConfirmQuestion(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView
        ) {
            string ret = LocalizationService.Localize("GoalAndUniquePartViewDeleteSymbolCommand_ConfirmQuestion");
            if (ret.StartsWith("@")) {
                // This is the only multi-edge fallback in these commands that contains {0}, so the
                // name is inserted even when no localized text is found.
                ret = "Are you sure you want to delete this and relationship {0}?";
            }
            // For example, GoalAndRelationship.Name "Link 1" gives "Are you sure you want to
            // delete this and relationship Link 1?".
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
                // The same fixed EdgeModelService name as the other multi-edge commands.
                return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";
            }
        }

        protected override void MergeToTopmostSharedPart(
            GoalAndUniquePartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling
        ) {
            // Each hook passes a string equal to its own method name, so changing a name here
            // changes the operation sent to the base.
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
