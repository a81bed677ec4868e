/*
 * Delete command for the shared part of an Import Relationship edge on a package diagram, built on
 * the generic multi-edge shared-part delete command. The two confirm hooks build the dialog text
 * from localized resources and fall back to English text. Each of the four merge hooks hands its
 * sibling part and an operation name equal to its own method name to a base Execute overload. The
 * merge work itself is left to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageImportLinkSharedPartViewDeleteCommand : DeleteMultiEdgeSharedPartCommand<PackageImportLinkSharedPartViewModel>
    {
        protected override string GetConfirmCaption(PackageImportLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // A localized result that begins with "@" is replaced by the built-in English caption.
            // Any other result is returned as it is.
            string title = LocalizationService.Localize("PackageImportLinkSharedPartViewDeleteCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Delete element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageImportLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // Uses the same "@" fallback rule as the caption. The question has no placeholders, so
            // it never names the element being deleted.
            string question = LocalizationService.Localize("PackageImportLinkSharedPartViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to delete this Import Relationship?";

            return question;
        }

        public override void Execute(PackageImportLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // Runs the base delete with no added steps.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Identifier given to the base class through this override. Every import and merge link
        /// delete command here returns this same edge model service string.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Passes the sibling edge part and the literal operation name
            // "MergeToTopmostSharedPart". The four merge hooks differ only in this final string.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Same forwarding as the other merge hooks, with the operation name
            // "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Same forwarding as the other merge hooks, with the operation name
            // "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(PackageImportLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Same forwarding as the other merge hooks, with the operation name
            // "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
