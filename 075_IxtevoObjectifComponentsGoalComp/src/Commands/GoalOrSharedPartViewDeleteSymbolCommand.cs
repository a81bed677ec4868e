/*
 * Deletes the symbol of a shared part in a multi-edge goal OR link, building on
 * DeleteMultiEdgeSharedPartSymbolCommand. It provides the localized confirmation texts with
 * English fallbacks and the same edge model service name as GoalOrSharedPartViewDeleteCommand. Its
 * four merge hooks each pass the sibling part and a literal operation name to the inherited
 * Execute overload. These hooks are only reachable through the base type, which decides which one
 * applies.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;

    public class GoalOrSharedPartViewDeleteSymbolCommand : DeleteMultiEdgeSharedPartSymbolCommand<GoalOrSharedPartViewModel>
    {
        /// <inheritdoc />
        protected override string GetConfirmCaption(GoalOrSharedPartViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOrSharedPartViewDeleteSymbolCommand_ConfirmCaption");
            // Localization output beginning with "@" is ignored and the English caption is used.
            if (description.StartsWith("@"))
            {
                description = "Delete element";
            }

            return description;
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestion(GoalOrSharedPartViewModel contextViewModel, object contextView)
        {
            var description = LocalizationService.Localize("GoalOrSharedPartViewDeleteSymbolCommand_ConfirmQuestion");
            if (description.StartsWith("@"))
            {
                description = "Are you sure you want to delete?";
            }

            // No formatting is applied here, so the question never includes an element name, and a
            // "{0}" in a translation would be shown literally.
            return description;
        }


        /// <inheritdoc />
        public override void Execute(GoalOrSharedPartViewModel contextViewModel, object contextView)
        {
            // Only forwards to the base; confirmation and the choice of merge hook happen there.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The service is identified by its full type name as a string; the compiler cannot check
        /// it, so it must be kept in step with that class's namespace and name by hand.
        /// </summary>
        protected override string ServiceId =>
            "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        /// <inheritdoc />
        protected override void MergeToTopmostSharedPart(GoalOrSharedPartViewModel contextViewModel,
            object contextView,
            GraphEdgePartViewModel sibling)
        {
            // The sibling edge part and the literal "MergeToTopmostSharedPart" go to the
            // four-argument Execute; the three hooks below follow the same pattern with their own
            // names.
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
