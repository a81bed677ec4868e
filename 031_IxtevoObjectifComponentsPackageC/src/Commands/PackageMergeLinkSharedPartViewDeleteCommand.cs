/*
 * Delete command for the shared part of a Merge Relationship edge, built on the generic multi-edge
 * shared-part delete command. It has the same structure as the import-link variant, with only the
 * localization keys and English fallbacks changed. A localized result starting with "@" falls back
 * to the built-in English text. The four merge hooks pass the sibling part and their own method
 * name as the operation string to the base Execute overload, which performs the merge.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageMergeLinkSharedPartViewDeleteCommand : DeleteMultiEdgeSharedPartCommand<PackageMergeLinkSharedPartViewModel>
    {
        protected override string GetConfirmCaption(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // A caption beginning with "@" is replaced by "Delete element". Otherwise the
            // localized caption is returned.
            string title = LocalizationService.Localize("PackageMergeLinkSharedPartViewDeleteCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Delete element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // The local variable is named title, but it holds the question text. The "@" fallback
            // rule is the same, and no name is formatted in.
            string title = LocalizationService.Localize("PackageMergeLinkSharedPartViewDeleteCommand_ConfirmQuestion");
            if (title.StartsWith("@"))
                title = "Are you sure you want to delete this Merge Relationship?";

            return title;
        }

        public override void Execute(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // Runs the base delete with no added steps.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Identifier given to the base class through this override. It is the same edge model
        /// service string used for import links.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Sibling part plus the operation name "MergeToTopmostSharedPart". This string is the
            // only difference among the four hooks.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
