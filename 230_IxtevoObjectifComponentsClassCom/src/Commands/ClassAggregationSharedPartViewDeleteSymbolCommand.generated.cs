/*
 * Gives the class-aggregation shared part its symbol-removal command on top of a generic
 * multi-edge shared-part symbol delete base. Its confirmation wording speaks of removing rather
 * than deleting. Otherwise it follows the same pattern as the shared-part delete command:
 * localized caption and question with an English fallback when the lookup starts with "@", the
 * edge model service named by string, and four merge overrides. Each merge override forwards an
 * operation name and the sibling part to the base four-argument Execute.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Command for deleting multiedgeSharedPart symbols of type "ClassAggregationSharedPart"
    /// </summary>
    public class ClassAggregationSharedPartViewDeleteSymbolCommand : DeleteMultiEdgeSharedPartSymbolCommand<ClassAggregationSharedPartViewModel>
    {
        protected override string GetConfirmCaption(ClassAggregationSharedPartViewModel contextViewModel, object contextView)
        {
            string confirmCaption = (string)LocalizationService.Localize("ClassAggregationSharedPartViewDeleteSymbolCommand_ConfirmCaption");
            // A lookup result starting with "@" counts as untranslated, so the English "Remove
            // element" is shown instead.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Remove element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ClassAggregationSharedPartViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = (string)LocalizationService.Localize("ClassAggregationSharedPartViewDeleteSymbolCommand_ConfirmQuestion");
            // The fallback names ClassAggregation directly rather than using a placeholder, so the
            // context view model is not consulted.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to remove the ClassAggregation?";
            }
            return confirmQuestion;
        }

        public override void Execute(ClassAggregationSharedPartViewModel contextViewModel, object contextView)
        {
            // Adds nothing to the base behaviour; confirmation and any merge choice happen inside
            // the base Execute.
            base.Execute(contextViewModel, contextView);
        }

        protected override string ServiceId
        {
            // Plain string service name, identical to the one used by the shared-part delete
            // command; a rename of the service class is not checked by the compiler.
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }
        }

        #region DeleteMultiEdgeSharedPartCommand Overrides

        protected override void MergeToTopmostSharedPart(ClassAggregationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Only the operation-name literal differs between the four merge overrides, and it is
            // passed to the base together with the sibling part.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(ClassAggregationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(ClassAggregationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(ClassAggregationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }

        #endregion
    }
}
