/*
 * Deletes a shared part of a multi-edge goal OR link on a diagram, on top of
 * DeleteMultiEdgeSharedPartCommand. It supplies the confirmation texts and names the edge model
 * service as a string. It also implements four merge hooks, each of which forwards the sibling
 * edge part and an operation name to the inherited four-argument Execute. None of the hooks is
 * called in this class; they are reached through the base type.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;

    public class GoalOrSharedPartViewDeleteCommand : DeleteMultiEdgeSharedPartCommand<GoalOrSharedPartViewModel>
    {
        /// <inheritdoc />
        protected override string GetConfirmCaption(GoalOrSharedPartViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOrSharedPartViewDeleteCommand_ConfirmCaption");
            // A localized caption starting with "@" is replaced with "Delete element".
            if (description.StartsWith("@"))
            {
                description = "Delete element";
            }

            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalOrSharedPartViewModel contextViewModel,
            object contextView)
        {
            var description = LocalizationService.Localize("GoalOrSharedPartViewDeleteCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to delete?";
            }

            // The question is returned without string.Format, so it names no element, and any
            // braces in a translation appear exactly as typed.
            return description;
        }

        /// <inheritdoc />
        public override void Execute(GoalOrSharedPartViewModel contextViewModel, object contextView)
        {
            // Adds nothing to the base Execute; the two-argument overload here is distinct from
            // the four-argument one the merge hooks call.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// This is a fully qualified type name held as a plain string, so moving or renaming that
        /// service class is not caught at compile time.
        /// </summary>
        protected override string ServiceId =>
            "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        /// <inheritdoc />
        protected override void MergeToTopmostSharedPart(GoalOrSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling)
        {
            // The operation name passed is the hook's own name; the other three hooks differ from
            // this one only in that string.
            Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        /// <inheritdoc />
        protected override void MergeToInnerSharedPart(GoalOrSharedPartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling)
        {
            Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        /// <inheritdoc />
        protected override void MergeToSimpleEdge(GoalOrSharedPartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling)
        {
            Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        /// <inheritdoc />
        protected override void MergeToUniquePart(GoalOrSharedPartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling)
        {
            Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
