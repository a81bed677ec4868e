/*
 * Lets the user pick entities in a browser dialog and turns each acceptable pick into a source
 * context element of the customized view type held in CustomizedViewTypeForSelectProperties.
 * GetInputViewModel and SetupDialog prepare the browser: the entity it starts from, the nodes it
 * expands and the entity types it accepts. GetFilters decides which entities the browser lists,
 * and ProcessSelection checks each picked item again with IsValidViewModelForSelection before
 * creating an element. The extra types allowed for organization plans and project plans are added
 * in SetupDialog and accepted in IsValidViewModelForSelection, so a change to the allowed source
 * types has to be made in both places. Each entry point returns early or yields nothing when
 * CustomizedViewTypeForSelectProperties is null.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    /// <summary>
    /// Adding source elements creates data, so the command asks for Create access.
    /// </summary>
    [CommandPosition(2300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class CustomizedViewTypeDialogAddSourceContextElementsCommand : SelectFromDialogAndProcessCmd<CustomizedViewTypeDialogModel, SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        /// <summary>
        /// Service identifier string handed to the base class. It is paired with the operation
        /// named in OperationId below.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryBrowserForSelectElementsOrActivitiesFromProjects";
            }
        }

        /// <summary>
        /// Always returns null. The command's effect is the new context elements built on the child
        /// view model and stored in the view model cache, not a returned list.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(CustomizedViewTypeDialogModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            var childCustomizedViewTypeViewModel = contextViewModel.CustomizedViewTypeForSelectProperties;
            if (childCustomizedViewTypeViewModel == null)
                return null;
            // A null dialog or an empty selection creates nothing.
            if (dialogModel == null || !dialogModel.SelectedElements.Any())
                return null;
            foreach (var selectedViewModel in dialogModel.SelectedElements)
            {
                // Items that fail the type check are skipped without notice, so a mixed selection
                // adds only its valid entries.
                if (IsValidViewModelForSelection(selectedViewModel, contextViewModel, childCustomizedViewTypeViewModel))
                {
                    // The element is filled in field by field and cached only after all its fields
                    // are set.
                    var model = childCustomizedViewTypeViewModel.CreateSourceItemInContextElements(true);
                    model.ContextElementId = selectedViewModel.EntityId;
                    model.ContextElementName = selectedViewModel.TryGetName();
                    model.IsSource = true;
                    // Takes one past the highest Position among the elements already marked as
                    // sources. For example, sources at positions 1 and 3 give the new element
                    // position 4. Because this runs inside the loop, each accepted item gets the
                    // next number in turn.
                    model.Position = childCustomizedViewTypeViewModel.ContextElements.Where(ce => ce.IsSource).Max(ce => ce.Position) + 1;
                    // The stereotype is read by reflection on the runtime type of the picked view
                    // model. The property must exist there and hold a string, or the cast fails.
                    model.StereoTypeName = (string)selectedViewModel.GetType().GetProperty("StereoTypeName").GetValue(selectedViewModel, null);
                    ViewModelCache.CacheViewModel(model, true);
                }
            }
            return null;
        }

        /// <summary>
        /// The second parameter is the calling command's context model, not the selection dialog.
        /// </summary>
        private bool IsValidViewModelForSelection(ViewModel viewModel, CustomizedViewTypeDialogModel dialogModel, ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel)
        {
            // Uses exact string equality on the type id. Projects and organizations that the
            // filters show only for navigation fail here unless they match the source type or one
            // of the cases below.
            if (viewModel.EntityId.EntityTypeId == childCustomizedViewTypeViewModel.SourceEntityTypeFullName)
                return true;
            //complicated exceptions that are hard to describe in filters or ValidEntityTypesFilter
            if (dialogModel.SelectedViewType != null)
            {
                // An organization plan view accepts organizations as sources whatever the source
                // type is. This matches the type that SetupDialog adds.
                if (dialogModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData"
                    && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")
                    return true;
                // A project plan whose source type is Activity also accepts patterns. This mirrors
                // the second extra type added in SetupDialog.
                if (dialogModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData"
                    && childCustomizedViewTypeViewModel.SourceEntityTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"
                    && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the browser's input model, which starts at the context element with its children
        /// already loaded.
        /// </summary>
        protected override ViewModel GetInputViewModel(CustomizedViewTypeDialogModel contextViewModel)
        {
            var inputModel = new QueryBrowserInfoModel();
            // Initializes the new model before the preload fields are set.
            inputModel.InitNew();
            inputModel.PreLoadedEntityId = contextViewModel.ContextElementId;
            inputModel.LoadPreloadedEntityChildren = true;
            return inputModel;
        }

        protected override void SetupDialog(CustomizedViewTypeDialogModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            // Expansion to the session's context entity happens only when the session info is an
            // ObjectifSessionInfo and that entity is set.
            var sessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;
            if (sessionInfo != null)
            {
                if (sessionInfo.ContextEntityId != null)
                    BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, sessionInfo.ContextEntityId);
            }
            // Expands the browser down to the preloaded entity as well, so both the session
            // context and the preloaded entity are open when the dialog appears.
            if (dialogModel.PreloadedEntityId != null)
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            var childCustomizedViewTypeViewModel = contextViewModel.CustomizedViewTypeForSelectProperties;
            if (childCustomizedViewTypeViewModel != null)
            {
                // The source type is always valid. The two view-type cases below widen the list in
                // the same way IsValidViewModelForSelection does.
                dialogModel.AddValidEntityTypeFullName(childCustomizedViewTypeViewModel.SourceEntityTypeFullName);
                if (contextViewModel.SelectedViewType != null)
                {
                    if (contextViewModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData")
                        dialogModel.AddValidEntityTypeFullName("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization");
                    if (contextViewModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData"
                    && childCustomizedViewTypeViewModel.SourceEntityTypeFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
                        dialogModel.AddValidEntityTypeFullName("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern");
                }
            }
        }

        /// <summary>
        /// Without a child view model, base.Execute is never called.
        /// </summary>
        public override void Execute(CustomizedViewTypeDialogModel contextViewModel, object contextView)
        {
            var childCustomizedViewTypeViewModel = contextViewModel.CustomizedViewTypeForSelectProperties;
            if (childCustomizedViewTypeViewModel == null)
                return;
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Project plan views whose selected property view is named ProjectRootView get the value
        /// stream filters. All other cases get the general filter set.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(CustomizedViewTypeDialogModel contextViewModel)
        {
            var childCustomizedViewTypeViewModel = contextViewModel.CustomizedViewTypeForSelectProperties;
            if (childCustomizedViewTypeViewModel == null)
                return Enumerable.Empty<Filter>();
            // if Projectroot view is a source, we need to handle it especially with a different filter
            if (contextViewModel.SelectedViewType != null && contextViewModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData"
                && childCustomizedViewTypeViewModel.ViewTypePropertySelectionView.Name == "ProjectRootView")
                return GetValueStreamFilters(contextViewModel, childCustomizedViewTypeViewModel);
            return GetFilters(contextViewModel, childCustomizedViewTypeViewModel);
        }

        protected IEnumerable<Filter> GetFilters(CustomizedViewTypeDialogModel contextViewModel, ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel)
        {
            // The method is an iterator, so none of its body runs until the result is enumerated,
            // and it runs again on each enumeration. An empty or null source type gives no filters
            // at all.
            if (string.IsNullOrEmpty(childCustomizedViewTypeViewModel.SourceEntityTypeFullName))
                yield break;
            // The main filter applies to elements in any collection ("*"). Its condition is a
            // combination: a type condition, optionally restricted to a hierarchy, plus an
            // optional pattern-hierarchy condition.
            var filterConditionActual = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            // combConditionActual holds resultCondition first and, in the pattern case, a second
            // hierarchy condition joined with AND.
            var combConditionActual = new CombinedCondition();
            var resultCondition = new CombinedCondition();
            combConditionActual.AddSubCondition(resultCondition);

            // The type alternatives are joined with OR, so the source type, projects and
            // organizations can all be shown and navigated.
            var typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(
                // always allow selected type
                new PredicateCondition() { PredicateType = "IsOfType", Param = childCustomizedViewTypeViewModel.SourceEntityTypeFullName }
            );
            // Projects are added as an alternative only when the source is neither Organization
            // nor Project. For example, source Activity gives: IsOfType Activity OR Project OR
            // Organization.
            if (childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"
            && childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                typeCondition.AddSubCondition(
                    new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                        CombinationOperatorToPreviousCondition = Operator.OR
                    }
                );
            }
            typeCondition.AddSubCondition(
                // always allow simple organization to just provide a Source to clarify the kind and meaning of the attribute
                new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                    CombinationOperatorToPreviousCondition = Operator.OR
                }
            );

            resultCondition.AddSubCondition(typeCondition);
            // The session is read only when the filters are enumerated, not when GetFilters is
            // called.
            var workspace = ViewModelService.SessionInfo as ObjectifSessionInfo;
            if (workspace != null && workspace.ContextEntityId != null)
            {
                // For sources other than organizations and projects, candidates must also be in
                // the hierarchy of the workspace context entity. This condition is joined with AND
                // after the type alternatives.
                if (childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"
                && childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
                    resultCondition.AddSubCondition(
                        new PredicateCondition()
                        {
                            PredicateType = "IsParentOrInHierarchyOf",
                            Param = workspace.ContextEntityId.Id,
                            CombinationOperatorToPreviousCondition = Operator.AND
                        }
                    );
            }
            // When the edited view belongs to a pattern, patterns and packages are added as OR
            // alternatives, and the hierarchy rule below restricts the whole result.
            if (contextViewModel.OwningPatternId != null)
            {
                resultCondition.AddSubCondition(
                    new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                        CombinationOperatorToPreviousCondition = Operator.OR
                    }
                );
                resultCondition.AddSubCondition(
                    new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                        CombinationOperatorToPreviousCondition = Operator.OR
                    }
                );
                // Accepts entities that are either in the parent hierarchy of the pattern's
                // hierarchical id or in the child hierarchy of the pattern id. The combination is
                // joined with AND to the result condition.
                var combConditionHierarchy = new CombinedCondition();
                combConditionHierarchy.CombinationOperatorToPreviousCondition = Operator.AND;
                combConditionHierarchy.AddSubCondition(
                    new PredicateCondition() { PredicateType = "IsInParentHierarchyOf", Param = contextViewModel.OwningPatternHierarchicalId }
                    );
                combConditionHierarchy.AddSubCondition(
                    new PredicateCondition() { PredicateType = "IsInChildHierarchyOf", Param = contextViewModel.OwningPatternId.Id, CombinationOperatorToPreviousCondition = Operator.OR }
                    );
                combConditionActual.AddSubCondition(combConditionHierarchy);
            }
            filterConditionActual.Condition = combConditionActual;
            // The main filter is always yielded once the source type is set. Only the template
            // exclusions below depend on the context.
            yield return filterConditionActual;
            // if it is explicitly allow because target is in a pattern, or as default a standard architecture, it is sufficient to return here, since all other contexts must be templates and we don't want that
            if (contextViewModel.IsTemplateContext)
                yield break;
            // Outside a template context, template organizations are hidden from
            // ChildOrganizations collections.
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CollectionName = "ChildOrganizations",
                Condition = new PredicateCondition() { PredicateType = "IsTemplateOrganization", Negate = true }
            };
            // In the same way, template projects are hidden from Projects collections.
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "Projects",
                Condition = new PredicateCondition() { PredicateType = "IsTemplateProject", Negate = true }
            };
        }

        /// <summary>
        /// Also an iterator, so the active context id below is read only when enumeration reaches
        /// the portfolio filter.
        /// </summary>
        protected IEnumerable<Filter> GetValueStreamFilters(CustomizedViewTypeDialogModel contextViewModel, ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel)
        {
            var filterConditionActual = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };
            // Only projects and organizations pass at element level here. No source-type or
            // hierarchy conditions are added.
            var typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(
                new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CombinationOperatorToPreviousCondition= Operator.OR }
            );

            // always allow simple organization to just provide a Source to clarify the kind and meaning of the attribute
            typeCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            filterConditionActual.Condition = typeCondition;
            yield return filterConditionActual;
            // Projects listed under a Projects collection must be in a value stream.
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "Projects",
                Condition = new PredicateCondition() { PredicateType = "ProjectIsInValueStream", Negate = false }
            };
            // Projects in any collection must belong to the portfolio of the active workspace
            // context. The context id is passed as its string form.
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "*",
                Condition = new PredicateCondition() { PredicateType = "ProjectIsInPortfolio", Param = WorkspaceService.GetActiveContextId().ToString() }
            };
            // Child organizations are shown only when some element in their hierarchy has the
            // stereotype "Project", so the browser can reach the value stream projects beneath
            // them.
            var filterConditionHierarchy = new CombinedCondition();
            filterConditionHierarchy.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Project"
            });
            
            yield return new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CollectionName = "ChildOrganizations",
                Condition = filterConditionHierarchy
            };
        }
    }
}
