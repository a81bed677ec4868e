/*
 * Removal command for the shared part of an Import Relationship edge, built on the generic
 * multi-edge shared-part symbol command. Its confirm dialog uses "Remove" wording, where the plain
 * delete command uses "Delete". The caption and question come from localized keys and fall back to
 * English when a result starts with "@". The four merge hooks each pass the sibling part and their
 * own method name as the operation string to a base Execute overload, which does the work.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageImportLinkSharedPartViewDeleteSymbolCommand : DeleteMultiEdgeSharedPartSymbolCommand<PackageImportLinkSharedPartViewModel>
    {
        protected override string GetConfirmCaption(PackageImportLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is swapped for the English "Remove element". Any other
            // localized text is used unchanged.
            string title = LocalizationService.Localize("PackageImportLinkSharedPartViewDeleteSymbolCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Remove element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageImportLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // Same "@" fallback as the caption. The question is a fixed sentence with no
            // placeholder, so the element's name is not shown.
            string question = LocalizationService.Localize("PackageImportLinkSharedPartViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to remove the Import Relationship?";

            return question;
        }

        public override void Execute(PackageImportLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // Runs the base command unchanged.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Identifier handed to the base class through this override. It is the same edge model
        /// service string the delete variant uses.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards the sibling part with the operation name "MergeToTopmostSharedPart". Only
            // this string distinguishes the four merge hooks.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards the sibling part with the operation name "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards the sibling part with the operation name "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards the sibling part with the operation name "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
