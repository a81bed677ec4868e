/*
 * Delete command for a unique part of an Import Relationship edge, built on the generic multi-edge
 * unique-part delete command. The caption and question are read from localization keys derived
 * from the class name. The English fallbacks are used whenever a lookup returns text beginning
 * with "@". Each of the four merge hooks forwards the sibling edge part and an operation string
 * equal to the hook's own name to the base Execute overload, which carries out the merge.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    public class PackageImportLinkUniquePartViewDeleteCommand : DeleteMultiEdgeUniquePartCommand<PackageImportLinkUniquePartViewModel>
    {
        protected override string GetConfirmCaption(PackageImportLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // A result starting with "@" is treated as unusable and replaced by "Delete element".
            // Other text passes through.
            string title = LocalizationService.Localize("PackageImportLinkUniquePartViewDeleteCommand_ConfirmCaption");
            if (title.StartsWith("@"))
                title = "Delete element";

            return title;
        }

        protected override string GetConfirmQuestion(PackageImportLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // The question is fixed text after the same "@" check. Unlike the symbol variant, it
            // does not format in the import's name.
            string question = LocalizationService.Localize("PackageImportLinkUniquePartViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to delete this Import Relationship?";

            return question;
        }

        public override void Execute(PackageImportLinkUniquePartViewModel contextViewModel, object contextView)
        {
            // Calls the base Execute with no extra steps.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Identifier handed to the base class through this override. It is the same edge model
        /// service string as the shared-part commands.
        /// </summary>
        protected override string ServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService";

        protected override void MergeToTopmostSharedPart(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Sibling part plus the literal "MergeToTopmostSharedPart". The four hooks are
            // identical apart from this name.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToInnerSharedPart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToSimpleEdge".
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(PackageImportLinkUniquePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Forwards with the operation name "MergeToUniquePart".
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }
    }
}
