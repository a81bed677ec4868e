/*
 * Gives the class-generalisation shared part its delete command on top of a generic multi-edge
 * shared-part delete base. The caption and question are localized by key, with an English text
 * used when the lookup starts with "@". The edge model service is named by a plain string. Each of
 * the four merge overrides forwards its own operation name and the sibling part to the base
 * four-argument Execute, which decides which merge runs.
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
    /// Command for deleting a shared part of type "ClassGeneralisationSharedPart"
    /// </summary>
    public class ClassGeneralisationSharedPartViewDeleteCommand : DeleteMultiEdgeSharedPartCommand<ClassGeneralisationSharedPartViewModel>
    {
        protected override string GetConfirmCaption(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView)
        {
            string confirmCaption = (string)LocalizationService.Localize("ClassGeneralisationSharedPartViewDeleteCommand_ConfirmCaption");
            // A result starting with "@" is taken as untranslated, so the English caption replaces
            // it.
            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = (string)LocalizationService.Localize("ClassGeneralisationSharedPartViewDeleteCommand_ConfirmQuestion");
            // Same fallback; the question has no placeholder, so the context view model is not
            // used.
            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete the generalisation?";
            }
            return confirmQuestion;
        }

        public override void Execute(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView)
        {
            // Confirmation and merge selection are left entirely to the base Execute.
            base.Execute(contextViewModel, contextView);
        }

        protected override string ServiceId
        {
            // A plain string, so a rename of the service class is not checked at compile time.
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.EdgeModelService"; }
        }

        #region DeleteMultiEdgeSharedPartCommand Overrides

        protected override void MergeToTopmostSharedPart(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            // Only this literal operation name distinguishes the four merge overrides; a
            // misspelling changes the requested operation silently.
            base.Execute(contextViewModel, contextView, sibling, "MergeToTopmostSharedPart");
        }

        protected override void MergeToInnerSharedPart(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            base.Execute(contextViewModel, contextView, sibling, "MergeToInnerSharedPart");
        }

        protected override void MergeToSimpleEdge(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            base.Execute(contextViewModel, contextView, sibling, "MergeToSimpleEdge");
        }

        protected override void MergeToUniquePart(ClassGeneralisationSharedPartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling)
        {
            base.Execute(contextViewModel, contextView, sibling, "MergeToUniquePart");
        }

        #endregion
    }
}
