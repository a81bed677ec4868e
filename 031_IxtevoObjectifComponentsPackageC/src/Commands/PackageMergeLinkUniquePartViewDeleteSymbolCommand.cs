/*
 * Removal command for a unique part of a Merge Relationship edge, built on the generic unique-part
 * symbol command. The confirmation uses "Remove" wording, and the question is formatted with the
 * merge's name. Both texts come from localization keys named after the class, with English
 * fallbacks for results starting with "@". The four merge hooks pass the sibling part and their
 * own method name as the operation string to the base Execute overload.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageMergeLinkUniquePartViewDeleteSymbolCommand : DeleteMultiEdgeUniquePartSymbolCommand<PackageMergeLinkUniquePartViewModel>
    {
        protected override string GetConfirmCaption(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // A caption starting with "@" is swapped for "Remove element". Any other caption is
            // returned as is.
            string title = LocalizationService.Localize("PackageMergeLinkUniquePartViewDeleteSymbolCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Remove element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // The English fallback is a fixed sentence with no {0} item.
            string question = LocalizationService.Localize("PackageMergeLinkUniquePartViewDeleteSymbolCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to remove the Merge Relationship?";

            // The localized text can place PackageMerge.Name through {0}. For example, "Remove
            // {0}?" with the name "Base" yields "Remove Base?". The fallback sentence is returned
            // without change. Malformed braces in localized text make string.Format throw
            // FormatException.
            return string.Format(question, contextViewModel.PackageMerge.Name);
        }

        public override void Execute(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // Calls the base Execute unchanged.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Edge model service identifier handed to the base class, the same as in every link
        /// command here.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageMergeLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Sibling part plus "MergeToTopmostSharedPart". Only this string differs between the
            // hooks.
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
