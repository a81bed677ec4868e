/*
 * Lets the user pick the document template of a document dialog. QueryDialog shows a browser
 * limited to packages and document templates, with packages narrowed by a DocumentTemplate
 * stereotype filter, preloaded and expanded at the current template. ProcessSelection copies the
 * chosen template's id, name and context stereotype data into the DocumentDialogModel. Those
 * stereotype fields are what the context element command later reads to choose its stereotype
 * filter, so choosing a template also narrows which context elements can be picked.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(900)]
    public class DocumentDialogSelectDocumentTemplateCommand : SelectFromDialogAndProcessCmd<DocumentDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryElementBrowserAndPreloadFirstInput"; }
        }

        /// <summary>
        /// The current template, if any, is preloaded and its tree node expanded below.
        /// </summary>
        public override SelectElementDialogModel QueryDialog(DocumentDialogModel contextViewModel)
        {
            QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel() {PreLoadedEntityId = contextViewModel.DocumentTemplateId};
            queryBrowserInfoModel.InitNew();
            // Both filters go to the operation together as one array; the second applies to the
            // Packages collection of IPackage.
            Filter typeFilter = GetTypeFilter();
            Filter stereoTypeFilter = GetStereoTypeFilter();
            // Direct cast, so a different returned model type throws InvalidCastException instead
            // of yielding null.
            SelectElementDialogModel res = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                contextViewModel, queryBrowserInfoModel, new[] { typeFilter, stereoTypeFilter }, new System.Collections.Generic.List<ViewModel>());

            if (contextViewModel.DocumentTemplateId != null)
            {
                BrowserService.ExpandSelectElementBrowser(res, contextViewModel.DocumentTemplateId);
            }
            return res;
        }

        public override System.Collections.Generic.IEnumerable<ViewModel> ProcessSelection(DocumentDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {

            // Releases the dialog model before reading its selection, as in the context element
            // command.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            // Only a DocumentTemplateViewModel counts as a choice; a package or no selection takes
            // the else branch and clears the template.
            if (dialogModel.SelectedElement is DocumentTemplateViewModel templateViewModel)
            {
                contextViewModel.DocumentTemplateId = templateViewModel.EntityId;
                contextViewModel.DocumentTemplateName = templateViewModel.Name;
                // The template's stereotype name is stored twice, as the template's own and as the
                // newly selected one; the hierarchical id is set too, and the context element
                // command prefers it when it is not blank.
                contextViewModel.DocumentTemplateContextStereoTypeName = templateViewModel.ContextStereoTypeName;
                contextViewModel.ContextStereoTypeId = templateViewModel.ContextStereoTypeId;
                contextViewModel.ContextStereoTypeHierarchicalId = templateViewModel.ContextStereoTypeHierarchicalId;

                contextViewModel.ContextStereoTypeObjectifType = templateViewModel.ContextStereoTypeObjectifType;
                contextViewModel.NewlySelectedContextStereoTypeName = templateViewModel.ContextStereoTypeName;
            }
            else
            {
                // All seven template and stereotype fields are reset, so no stereotype filter from
                // an old template survives.
                contextViewModel.DocumentTemplateId = null;
                contextViewModel.DocumentTemplateName = "";
                contextViewModel.DocumentTemplateContextStereoTypeName = string.Empty;
                contextViewModel.ContextStereoTypeId = null;
                contextViewModel.ContextStereoTypeHierarchicalId = string.Empty;

                contextViewModel.ContextStereoTypeObjectifType = null;
                contextViewModel.NewlySelectedContextStereoTypeName = string.Empty;

            }

            return null;
        }
        /// <summary>
        /// Packages OR document templates, so the user can browse into packages to reach templates.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            CombinedCondition topCombinedCondition = new CombinedCondition();
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate", CombinationOperatorToPreviousCondition = Operator.OR });

            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = topCombinedCondition
            };
        }

        /// <summary>
        /// Keeps only packages whose hierarchy carries the DocumentTemplate stereotype.
        /// </summary>
        private static Filter GetStereoTypeFilter()
        {
            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DocumentTemplate" }
            };
        }
    }
}
