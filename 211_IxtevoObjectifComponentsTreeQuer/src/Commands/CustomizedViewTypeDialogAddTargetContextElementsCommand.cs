namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands;

using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

/// <summary>
/// Displays the Select Element or Activity Dialog to select Element or Activity to add as Target Context
/// Note that this command will not return anything that is not an element or an activity, because this Command is for CustomizedViewType
/// and those are associated with an element or an activity.
/// </summary>
[CommandPosition(2400)]
[CommandRequiredAccessRight(AccessKind.Write)]
public class CustomizedViewTypeDialogAddTargetContextElementsCommand : SelectFromDialogAndProcessCmd<CustomizedViewTypeDialogModel, SelectElementsOrActivitiesFromProjectsDialogModel>
{
    /// <inheritdoc />
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    /// <inheritdoc />
    protected override string OperationId => "QueryBrowserForSelectElementsOrActivitiesFromProjects";

    /// <inheritdoc />
    public override IEnumerable<ViewModel> ProcessSelection(CustomizedViewTypeDialogModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
    {
        // ProcessSelection always returns null; its effect is the context elements it creates on
        // the child view type and puts in the view model cache.
        var childCustomizedViewType = contextViewModel.CustomizedViewTypeForSelectProperties;

        if (childCustomizedViewType == null)
        {
            return null;
        }

        // An empty selection adds nothing, so a cancelled or empty dialog leaves the context
        // elements unchanged.
        if (dialogModel == null || !dialogModel.SelectedElements.Any())
        {
            return null;
        }

        foreach (var projectElement in dialogModel.SelectedElements)
        {
            // The dialog can show organizations and projects for navigation, so only items whose
            // entity type matches the view type's source type become context elements.
            if (projectElement.EntityId.EntityTypeId != childCustomizedViewType.SourceEntityTypeFullName)
            {
                continue; // Don't add this element item as a context because it is not an instance of the type.
            }

            // The true argument is passed to CreateItemInContextElements before any fields are
            // set, so the new item already sits in ContextElements when the position below is
            // computed.
            var contextElementViewModel = childCustomizedViewType.CreateItemInContextElements(true);

            contextElementViewModel.ContextElementId = projectElement.EntityId;
            contextElementViewModel.ContextElementName = projectElement.TryGetName();
            contextElementViewModel.IsSource = false;
            // Max covers the non-source elements, which include the item just created, whose
            // Position is still its default. With existing positions 1 and 2 the new item gets 3.
            // If no other non-source element exists, the value comes from the new item's own
            // default position.
            contextElementViewModel.Position = childCustomizedViewType.ContextElements.Where(ce => !ce.IsSource).Max(ce => ce.Position) + 1;
            // Reflection reads StereoTypeName by name, so renaming that property on the selected
            // item's type fails at run time, not at compile time.
            contextElementViewModel.StereoTypeName = (string)projectElement.GetType().GetProperty("StereoTypeName").GetValue(projectElement); // Can't have access to ISemanticEntity so can't directly access to SemanticEntity.StereoTypeName

            // A project ancestor takes precedence over an organization ancestor. If neither is
            // found, ElementContextName is left unset.
            var parentAsProject = projectElement.GetThisOrParentViewModelOfType<SelectElementOrActivityFromProjectsProjectViewModel>();

            if (parentAsProject != null)
            {
                contextElementViewModel.ElementContextName = parentAsProject.Name;
            }
            else
            {
                var parentAsOrg = projectElement.GetThisOrParentViewModelOfType<SelectElementOrActivityFromProjectsOrgViewModel>();

                if (parentAsOrg != null)
                {
                    contextElementViewModel.ElementContextName = parentAsOrg.Name;
                }
            }

            // Caching happens once per added element, inside the loop, so every accepted selection
            // is registered even though nothing is returned.
            ViewModelCache.CacheViewModel(contextElementViewModel, true);
        }

        return null;
    }

    /// <inheritdoc />
    protected override void SetupDialog(CustomizedViewTypeDialogModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
    {
        // Preload the organization selected in the main page
        if (ViewModelService.SessionInfo is ObjectifSessionInfo objectifSessionInfo && objectifSessionInfo.ContextEntityId != null)
        {
            // Both expansions can run, first for the session's context entity and then for the
            // preloaded entity.
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, objectifSessionInfo.ContextEntityId);
        }

        if (dialogModel.PreloadedEntityId != null)
        {
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
        }

        var childCustomizedViewType = contextViewModel.CustomizedViewTypeForSelectProperties;

        if (childCustomizedViewType != null)
        {
            // Limits what the dialog accepts to the source entity type, matching the type check in
            // ProcessSelection.
            dialogModel.AddValidEntityTypeFullName(childCustomizedViewType.SourceEntityTypeFullName);
        }
    }

    /// <inheritdoc />
    public override void Execute(CustomizedViewTypeDialogModel contextViewModel, object contextView)
    {
        // Do nothing if there is no child view type to select properties for.
        if (contextViewModel.CustomizedViewTypeForSelectProperties == null)
        {
            // Without a child view type there is nothing to receive context elements, so the
            // dialog is never opened.
            return;
        }

        base.Execute(contextViewModel, contextView);
    }

    /// <inheritdoc />
    protected override IEnumerable<Filter> GetFilters(CustomizedViewTypeDialogModel contextViewModel)
    {
        var childCustomizedViewType = contextViewModel.CustomizedViewTypeForSelectProperties;

        if (childCustomizedViewType == null)
        {
            return [];
        }

        return GetFilters(contextViewModel, childCustomizedViewType);
    }

    /// <summary>
    /// Gets the filter to apply for the selected object.
    /// </summary>
    /// <param name="contextViewModel">The context viewmodel.</param>
    /// <param name="childCustomizedViewTypeViewModel">The view type related to a child view in a customized view context relation.</param>
    /// <returns>The filters to apply.</returns>
    protected IEnumerable<Filter> GetFilters(CustomizedViewTypeDialogModel contextViewModel, ChildCustomizedViewTypeViewModel childCustomizedViewTypeViewModel)
    {
        // With no source type no filters are yielded at all, not even the element filter, and this
        // branch is not lazy-safe to call twice for different results since it reads live view
        // model state.
        if (string.IsNullOrEmpty(childCustomizedViewTypeViewModel.SourceEntityTypeFullName))
        {
            yield break;
        }

        var parameterFilter = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };

        // This is the container filter that contains all grouped conditions.
        var conditions = new CombinedCondition();

        // An activity or an element should always be kept in the returned list, however it is only kept if the other conditions are met.
        var mainConditionGroup = new CombinedCondition();
        conditions.AddSubCondition(mainConditionGroup);

        // mainConditionGroup must be an element or an activity.
        var elementOrActivityConditions = new CombinedCondition();
        // The first sub-condition has no combination operator; each later sub-condition states how
        // it joins the previous one.
        elementOrActivityConditions.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = childCustomizedViewTypeViewModel.SourceEntityTypeFullName });

        // For the requirements backlog view, items that are in a project are also accepted, OR-ed
        // with the type check.
        if (contextViewModel.SelectedViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData")
        {
            elementOrActivityConditions.AddSubCondition(new PredicateCondition { PredicateType = "ElementIsInProject", CombinationOperatorToPreviousCondition = Operator.OR });
        }

        // The Project and Organization type conditions keep the containers in the tree so their
        // children can be browsed. Project is skipped when the source type is itself Organization
        // or Project.
        if (childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization" && childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
        {
            elementOrActivityConditions.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CombinationOperatorToPreviousCondition = Operator.OR });
        }

        // mainConditionGroup can also be an organization.
        elementOrActivityConditions.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", CombinationOperatorToPreviousCondition = Operator.OR });

        mainConditionGroup.AddSubCondition(elementOrActivityConditions);

        // mainConditionGroup must also belong to the context organization
        if (contextViewModel.SelectedViewType.FullyQualifiedName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData")
        {
            // For the requirements backlog view, and for Organization or Project source types, no
            // hierarchy condition is added under the context organization.
            if (ViewModelService.SessionInfo is ObjectifSessionInfo objectifSessionInfo && objectifSessionInfo.ContextEntityId != null && childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization" && childCustomizedViewTypeViewModel.SourceEntityTypeFullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                mainConditionGroup.AddSubCondition(new PredicateCondition { PredicateType = "IsParentOrInHierarchyOf", Param = objectifSessionInfo.ContextEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND });
            }
        }

        // Mandatory condition, the element being an activity or element should belong to the pattern associated with the active view.
        if (contextViewModel.OwningPatternId != null)
        {
            mainConditionGroup.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR });

            // Patterns and packages are kept as well, so the tree can be browsed down to the elements inside the active view's context pattern.
            mainConditionGroup.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", CombinationOperatorToPreviousCondition = Operator.OR });

            // This group is AND-ed at the top level, beside the main group, not inside it. It keeps
            // only items that are above the owning pattern's hierarchical id or below its id.
            var combinedPatternConditions = new CombinedCondition { CombinationOperatorToPreviousCondition = Operator.AND };

            combinedPatternConditions.AddSubCondition(new PredicateCondition { PredicateType = "IsInParentHierarchyOf", Param = contextViewModel.OwningPatternHierarchicalId });
            combinedPatternConditions.AddSubCondition(new PredicateCondition { PredicateType = "IsInChildHierarchyOf", Param = contextViewModel.OwningPatternId.Id, CombinationOperatorToPreviousCondition = Operator.OR });

            conditions.AddSubCondition(combinedPatternConditions);
        }

        parameterFilter.Condition = conditions;
        // The element filter is always yielded first, and the project and organization filters
        // follow it.
        yield return parameterFilter;

        if (contextViewModel.IsTemplateContext)
        {
            // In a template context without a session context entity, only the element filter is
            // produced.
            if (ViewModelService.SessionInfo is ObjectifSessionInfo objectifSessionInfo && objectifSessionInfo.ContextEntityId != null)
            {
                // Include only project from the TBP organization, to avoid showing projects that are TBP from other organizations.
                Filter project = new() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CollectionName = "Projects", Condition = new PredicateCondition() { PredicateType = "ElementHasIdIn", Param = objectifSessionInfo.ContextEntityId.Id, Negate = false } };
                yield return project;
            }
        }
        else
        {
            // Outside template contexts, template organizations and template projects are hidden
            // from the tree.
            Filter childOrganizations = new() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", CollectionName = "ChildOrganizations", Condition = new PredicateCondition() { PredicateType = "IsTemplateOrganization", Negate = true } };
            yield return childOrganizations;

            Filter project = new() { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CollectionName = "Projects", Condition = new PredicateCondition() { PredicateType = "IsTemplateProject", Negate = true } };
            yield return project;
        }
    }
}
