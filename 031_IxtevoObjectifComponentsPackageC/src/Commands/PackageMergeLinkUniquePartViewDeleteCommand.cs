/*
 * Delete command for a unique part of a Merge Relationship edge, built on the generic unique-part
 * delete command. The confirm caption and question come from localized keys and fall back to
 * English when the lookup result starts with "@". The question is passed through string.Format
 * with the merge's name. Each of the four merge hooks forwards the sibling part and its own method
 * name, as the operation string, to the base Execute overload.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageMergeLinkUniquePartViewDeleteCommand : DeleteMultiEdgeUniquePartCommand<PackageMergeLinkUniquePartViewModel>
    {
        protected override string GetConfirmCaption(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // A result beginning with "@" is replaced by "Delete element". Other text is used
            // unchanged.
            string title = LocalizationService.Localize("PackageMergeLinkUniquePartViewDeleteCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Delete element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // The English fallback here has no {0} placeholder.
            string question = LocalizationService.Localize("PackageMergeLinkUniquePartViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to delete this Merge Relationship?";

            // string.Format inserts PackageMerge.Name wherever the localized text has {0}. The
            // English fallback has no placeholder, so it comes back unchanged. Any braces in
            // localized text must form valid format items, or string.Format throws
            // FormatException.
            return string.Format(question, contextViewModel.PackageMerge.Name);
        }

        public override void Execute(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // Runs the base command unchanged.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Same edge model service identifier handed to the base class as in the other link
        /// commands.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Sibling part plus "MergeToTopmostSharedPart". This name is all that separates the
            // four hooks.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
