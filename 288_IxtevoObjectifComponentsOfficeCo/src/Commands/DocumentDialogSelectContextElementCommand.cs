/*
 * Lets the user pick the context element of a document dialog. QueryDialog builds a list of
 * browser filters and runs a named browser-service operation to get the selection dialog model,
 * then expands that browser to the element already chosen. ProcessSelection then takes the dialog
 * model, releases it from the view model factory and copies the picked element's id, name and
 * stereotype data into the DocumentDialogModel. The stereotype fields it reads and writes on that
 * model are shared with the document template command, which fills them when a template is chosen.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1000)]
    public class DocumentDialogSelectContextElementCommand : SelectFromDialogAndProcessCmd<DocumentDialogModel, SelectElementOrActivityFromProjectsDialogModel>
    {
        /// <summary>
        /// Together with OperationId, names the service operation that QueryDialog runs through
        /// ViewModelService.ExecuteOperation.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementOrActivityFromProjects"; }
        }

        /// <summary>
        /// Builds the dialog from a query preloaded with the current context element and a filter
        /// list, in order: type, project context and at most one stereotype filter.
        /// </summary>
        public override SelectElementOrActivityFromProjectsDialogModel QueryDialog(DocumentDialogModel contextViewModel)
        {
            QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel()
            {
                PreLoadedEntityId = contextViewModel.ContextElementId
            };
            queryBrowserInfoModel.InitNew();

            var filter = new System.Collections.Generic.List<Filter>();
            filter.Add(GetTypeFilter());
            filter.Add(GetProjectContextFilter());
            // Only the first matching source yields a stereotype filter: hierarchical id, then
            // newly selected name, then context name, then template name. If all are empty only
            // two filters are sent. A hierarchical id of "  " counts as empty here, but the name
            // checks use IsNullOrEmpty, so a name of "  " would still produce a filter.
            if (!string.IsNullOrWhiteSpace(contextViewModel.ContextStereoTypeHierarchicalId))
            {
                filter.Add(GetStereoTypeFilterWithHierarchicalId(contextViewModel.ContextStereoTypeHierarchicalId));
            }
            else if (!string.IsNullOrEmpty(contextViewModel.NewlySelectedContextStereoTypeName))
            {
                filter.Add(GetStereoTypeFilter(contextViewModel.NewlySelectedContextStereoTypeName));
            }
            else if (!string.IsNullOrEmpty(contextViewModel.ContextStereoTypeName))
            {
                filter.Add(GetStereoTypeFilter(contextViewModel.ContextStereoTypeName));
            }
            else if (!string.IsNullOrEmpty(contextViewModel.DocumentTemplateContextStereoTypeName))
            {
                filter.Add(GetStereoTypeFilter(contextViewModel.DocumentTemplateContextStereoTypeName));
            }

            // The as cast gives null if the operation returns some other model type; no refresh
            // view models are passed.
            SelectElementOrActivityFromProjectsDialogModel res =
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, queryBrowserInfoModel, filter, new System.Collections.Generic.List<ViewModel>()) as
                    SelectElementOrActivityFromProjectsDialogModel;

            // Expands the tree to the current context element only when one has already been
            // chosen.
            if (contextViewModel.ContextElementId != null)
            {
                BrowserService.ExpandSelectElementBrowser(res, contextViewModel.ContextElementId);
            }
            return res;
        }

        /// <summary>
        /// One negated IsOfType condition, so every IElement except document templates passes.
        /// </summary>
        private static Filter GetTypeFilter()
        {
            CombinedCondition topCombinedCondition = new CombinedCondition();
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate", Negate = true, CombinationOperatorToPreviousCondition = Operator.AND });

            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = topCombinedCondition
            };
        }

        /// <summary>
        /// Keeps elements that are a parent of the active workspace context or lie in its child
        /// hierarchy; the second predicate is joined with OR. The active context id is fetched once
        /// per predicate.
        /// </summary>
        private static Filter GetProjectContextFilter()
        {
            var combinedCondition = new CombinedCondition();
            combinedCondition.CombinationOperatorToPreviousCondition = Operator.AND;
            var topCombinedCondition = combinedCondition;
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsParentOf", Param = WorkspaceService.GetActiveContextId().ToString() });
            topCombinedCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsInChildHierarchyOf", Param = WorkspaceService.GetActiveContextId().ToString(), CombinationOperatorToPreviousCondition = Operator.OR });

            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = topCombinedCondition
            };
        }

        /// <summary>
        /// Matches elements whose hierarchy has a stereotype with the given hierarchical id.
        /// </summary>
        private Filter GetStereoTypeFilterWithHierarchicalId(string contextStereoTypeHierarchicalId)
        {
            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotypeHierarchicalIdIn", Param = contextStereoTypeHierarchicalId }
            };
        }
        /// <summary>
        /// Used for all three name sources in QueryDialog, not only the template's name.
        /// </summary>
        private static Filter GetStereoTypeFilter(string documentTemplateContextStereoTypeName)
        {
            return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = documentTemplateContextStereoTypeName }
            };
        }


        /// <summary>
        /// Writes the selection into contextViewModel and always returns null, so no view models
        /// are handed back.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ViewModel> ProcessSelection(DocumentDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {

            // Releases the dialog model first; its SelectedElement is still read afterwards
            // through the same reference.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            if (dialogModel.SelectedElement != null)
            {
                // Stereotype data is read by reflection because the selected element's type
                // varies; a missing property gives a null PropertyInfo.
                System.Reflection.PropertyInfo stereotypeHierarchyProperty = dialogModel.SelectedElement.GetType().GetProperty("StereoTypeHierarchy");
                System.Reflection.PropertyInfo stereotypeNameProperty = dialogModel.SelectedElement.GetType().GetProperty("StereoTypeName");
                System.Reflection.PropertyInfo stereotypeIdProperty = dialogModel.SelectedElement.GetType().GetProperty("StereoTypeId");
                // Empty when the property is missing; a null or non-string value gives null, which
                // the next check treats the same way.
                string selectionStereotypeHierarchy = stereotypeHierarchyProperty != null ? stereotypeHierarchyProperty.GetValue(dialogModel.SelectedElement) as string : string.Empty;

                // An element without a stereotype hierarchy skips all stereotype checks and is
                // accepted.
                if (!string.IsNullOrEmpty(selectionStereotypeHierarchy))
                {
                    // With no stereotype chosen yet, the selection's stereotype becomes the
                    // context stereotype, but only when both the name and id properties exist.
                    if (string.IsNullOrEmpty(contextViewModel.NewlySelectedContextStereoTypeName))
                    {
                        if (stereotypeNameProperty != null && stereotypeIdProperty != null)
                        {
                            contextViewModel.ContextStereoTypeId = stereotypeIdProperty.GetValue(dialogModel.SelectedElement) as EntityId;
                            contextViewModel.ContextStereoTypeHierarchicalId = selectionStereotypeHierarchy;
                            contextViewModel.NewlySelectedContextStereoTypeName = stereotypeNameProperty.GetValue(dialogModel.SelectedElement) as string;
                        }
                    }
                    else
                    {
                        // Otherwise the '|'-separated hierarchy must contain the chosen stereotype
                        // name. Example: "Goal|Requirement" with "Requirement" chosen matches and
                        // the element is accepted; with "Risk" chosen it fails.
                        if (!selectionStereotypeHierarchy.Split('|').Any(curSType =>
                        {
                            return string.IsNullOrEmpty(contextViewModel.NewlySelectedContextStereoTypeName) ?
                            curSType == contextViewModel.ContextStereoTypeName :
                            curSType == contextViewModel.NewlySelectedContextStereoTypeName;
                        }))
                        {
                            // On a mismatch the element fields are cleared and nothing is stored;
                            // the context stereotype fields keep their values.
                            contextViewModel.ContextElementId = null;
                            contextViewModel.NewlySelectedContextElementName = "";
                            contextViewModel.ContextElementStereoTypeHierarchy = string.Empty;
                            contextViewModel.ContextElementStereoTypeName = string.Empty;
                            contextViewModel.ContextElementStereoTypeId = null;
                            return null;
                        }
                    }
                }
                // Assumes every selectable element exposes a public string Name property; if it
                // does not, nameProperty is null and the GetValue call below throws.
                System.Reflection.PropertyInfo nameProperty = dialogModel.SelectedElement.GetType().GetProperty("Name", typeof(string));

                contextViewModel.ContextElementId = dialogModel.SelectedElement.EntityId;
                contextViewModel.NewlySelectedContextElementName = (string)nameProperty.GetValue(dialogModel.SelectedElement);
                // Stored even when empty, so an element without stereotypes clears any earlier
                // hierarchy.
                contextViewModel.ContextElementStereoTypeHierarchy = selectionStereotypeHierarchy;

                if (stereotypeNameProperty != null)
                {
                    contextViewModel.ContextElementStereoTypeName = stereotypeNameProperty.GetValue(dialogModel.SelectedElement) as string;
                }
                if (stereotypeIdProperty != null)
                {
                    contextViewModel.ContextElementStereoTypeId = stereotypeIdProperty.GetValue(dialogModel.SelectedElement) as EntityId;
                }
            }
            else
            {
                // With nothing selected only the id and name are cleared; the element's stereotype
                // fields keep their earlier values.
                contextViewModel.ContextElementId = null;
                contextViewModel.NewlySelectedContextElementName = "";
            }
            return null;
        }
    }
}
