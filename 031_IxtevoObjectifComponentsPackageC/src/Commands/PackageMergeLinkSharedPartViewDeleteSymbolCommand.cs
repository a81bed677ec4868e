/*
 * Removal command for the shared part of a Merge Relationship edge, built on the generic
 * shared-part symbol command. The confirmation uses "Remove" wording. Each text is looked up by a
 * key built from the class name, and the English fallback is used when the lookup returns
 * something starting with "@". The four merge hooks each forward the sibling edge part and an
 * operation string equal to their own method name to the base Execute overload.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageMergeLinkSharedPartViewDeleteSymbolCommand : DeleteMultiEdgeSharedPartSymbolCommand<PackageMergeLinkSharedPartViewModel>
    {
        protected override string GetConfirmCaption(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // Text starting with "@" becomes "Remove element". Any other result passes through.
            string title = LocalizationService.Localize("PackageMergeLinkSharedPartViewDeleteSymbolCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Remove element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // The same "@" fallback applies here. The question is a fixed sentence, so no specific
            // merge is named.
            string question = LocalizationService.Localize("PackageMergeLinkSharedPartViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to remove the Merge Relationship?";

            return question;
        }

        public override void Execute(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView)
        {
            // Calls the base Execute unchanged.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Edge model service identifier handed to the base class through this override, shared by
        /// all the link commands here.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageMergeLinkSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Sibling part plus "MergeToTopmostSharedPart". The hooks differ only in this string.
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
