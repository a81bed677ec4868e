/*
 * Gives the class-aggregation shared part its delete command on top of a generic multi-edge
 * shared-part delete base. The confirmation caption and question are looked up by key, with an
 * English text used when the lookup comes back starting with "@". Each of the four merge overrides
 * only picks an operation name and forwards it, together with the sibling part, to the base
 * four-argument Execute. Which merge runs, and when, is therefore decided by the base class.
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
    /// Command for deleting a shared part of type "ClassAggregationSharedPart"
    /// </summary>
    public class ClassAggregationSharedPartViewDeleteCommand : DeleteMultiEdgeSharedPartCommand<ClassAggregationSharedPartViewModel>
    {
        protected override string GetConfirmCaption(ClassAggregationSharedPartViewModel contextViewModel, object contextView)
        {
            string confirmCaption = (string)LocalizationService.Localize("ClassAggregationSharedPartViewDeleteCommand_ConfirmCaption");
            // A localized result beginning with "@" is treated as a missing translation and
            // replaced by the English caption below; any other result is returned unchanged.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element?";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ClassAggregationSharedPartViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = (string)LocalizationService.Localize("ClassAggregationSharedPartViewDeleteCommand_ConfirmQuestion");
            // Same "@" fallback as the caption; the question has no placeholder, so neither
            // argument is used.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Do you really want to delete this?";
            }
            return confirmQuestion;
        }

        public override void Execute(ClassAggregationSharedPartViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The service is named by a plain string, so renaming that service class would not be
        /// caught at compile time.
        /// </summary>
        protected override string ServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }
        }

        #region DeleteMultiEdgeSharedPartCommand Overrides

        protected override void MergeToTopmostSharedPart(ClassAggregationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // The literal operation name is the only difference between the four merge overrides,
            // so a misspelling here changes the requested operation without any compiler error.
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
