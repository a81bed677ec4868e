/*
 * Removal command for a unique part of an Import Relationship edge, built on the generic
 * unique-part symbol command. Its confirmation question names the specific package import being
 * removed, and its caption uses "Remove" wording. Both texts come from localized keys, with
 * English fallbacks used when a result starts with "@". The four merge hooks hand the sibling part
 * and their own method name as the operation string to the base Execute overload.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageImportLinkUniquePartViewDeleteSymbolCommand : DeleteMultiEdgeUniquePartSymbolCommand<PackageImportLinkUniquePartViewModel>
    {
        protected override string GetConfirmCaption(PackageImportLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // Text beginning with "@" is replaced by "Remove element". Any other localized caption
            // is returned as is.
            string title = LocalizationService.Localize("PackageImportLinkUniquePartViewDeleteSymbolCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Remove element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageImportLinkUniquePartViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("PackageImportLinkUniquePartViewDeleteSymbolCommand_ConfirmQuestion");
            // The English fallback carries a {0} placeholder for the import's name.
            if (question.StartsWith("@"))
                question = "Are you sure you want to remove {0}?";

            // string.Format fills {0} with PackageImport.Name. For example, the name "Core" gives
            // "Are you sure you want to remove Core?". Localized text must keep any braces as
            // valid format items, because string.Format throws FormatException otherwise.
            return string.Format(question, contextViewModel.PackageImport.Name);
        }

        public override void Execute(PackageImportLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // Runs the base command unchanged.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Edge model service identifier handed to the base class through this override, the same
        /// as in the other link commands.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Passes the sibling part and "MergeToTopmostSharedPart". Only this string differs
            // between the four hooks.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Passes the sibling part with the operation name "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Passes the sibling part with the operation name "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Passes the sibling part with the operation name "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
