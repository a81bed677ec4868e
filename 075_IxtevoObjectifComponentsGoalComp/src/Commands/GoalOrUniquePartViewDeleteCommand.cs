/*
 * Deletes a unique part of a multi-edge goal OR link, extending DeleteMultiEdgeUniquePartCommand.
 * Unlike the shared-part commands, its confirmation question names the GoalOrRelationship. Four
 * merge hooks each hand the sibling edge part and an operation name equal to the hook's name to
 * the inherited four-argument Execute. The base type calls those hooks; this class only supplies
 * what each one forwards.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;

    public class GoalOrUniquePartViewDeleteCommand : DeleteMultiEdgeUniquePartCommand<GoalOrUniquePartViewModel>
    {
        /// <inheritdoc />
        protected override string GetConfirmCaption(GoalOrUniquePartViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOrUniquePartViewDeleteCommand_ConfirmCaption");
            // An "@"-prefixed localization result falls back to "Delete element".
            if (description.StartsWith("@"))
            {
                description = "Delete element";
            }

            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalOrUniquePartViewModel contextViewModel,
            object contextView)
        {
            var description = LocalizationService.Localize("GoalOrUniquePartViewDeleteCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to delete {0}?";
            }

            // GoalOrRelationship.Name fills {0}; with the fallback and a relationship named Option
            // B, the text is "Are you sure you want to delete Option B?". A translation containing
            // {1} or above makes string.Format throw.
            return string.Format(description, contextViewModel.GoalOrRelationship.Name);
        }


        /// <inheritdoc />
        public override void Execute(GoalOrUniquePartViewModel contextViewModel, object contextView)
        {
            // Delegates unchanged; the four-argument Execute used by the merge hooks is a separate
            // inherited overload.
            base.Execute(contextViewModel, contextView);
        }


        /// <summary>
        /// This is a string, not a type reference, so renaming or moving the named service class
        /// would not show up as a compile error.
        /// </summary>
        protected override string ServiceId =>
            "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        /// <inheritdoc />
        protected override void MergeToTopmostSharedPart(GoalOrUniquePartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling)
        {
            // Each merge hook passes its own name as the operation string; only that literal
            // distinguishes the four calls.
            Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        /// <inheritdoc />
        protected override void MergeToInnerSharedPart(GoalOrUniquePartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling)
        {
            Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        /// <inheritdoc />
        protected override void MergeToSimpleEdge(GoalOrUniquePartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling)
        {
            Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        /// <inheritdoc />
        protected override void MergeToUniquePart(GoalOrUniquePartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling)
        {
            Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
