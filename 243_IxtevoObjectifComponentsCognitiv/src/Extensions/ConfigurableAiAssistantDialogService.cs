/*
 * Extension methods on ConfigurableAiAssistantDialogModel that supply stereotype filters and
 * prepare stereotype selection dialogs. The context filter always uses the hierarchy list for AI
 * assistants. The target filter depends on the selected assistant's target type: requirement and
 * test case targets are narrowed to that stereotype and its children, and any other target uses
 * the target hierarchy list. Setting up a stereotype dialog always adds a fixed blacklist, and
 * also expands the browser to a preselected stereotype when one is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Extensions;

internal static class ConfigurableAiAssistantDialogService
{
    /// <summary>
    /// These names are added to the dialog's blacklist on every call to SetupStereoTypeDialog.
    /// </summary>
    private static readonly IList<string> BlacklistedStereoTypes = new List<string>
    {
        "DomainElement",
        "DomainDependency",
        "Artifact",
        "ArtifactRelationship",
        "Member",
        "ModelActivityElement",
        "ModelActivityFlow",
        "StateElement",
        "Type"
    };

    public static IEnumerable<Filter> GetAiAssistantContextElementStereotypeFilters(this ConfigurableAiAssistantDialogModel contextViewModel)
    {
        return GetAiAssistantStereotypeFiltersForStereoType();
    }

    public static IEnumerable<Filter> GetAiAssistantTargetElementStereotypeFilters(this ConfigurableAiAssistantDialogModel contextViewModel)
    {
        // A target filter cannot be built without a selected assistant, so the dialog must have
        // one selected before this is called.
        var selectedAiAssistant = contextViewModel.GetSelectedAiAssistantViewModel();
        if (selectedAiAssistant is null)
        {
            throw new Exception("No AI assistant found");
        }

        // The target type is matched by exact full name. For example, the requirement wrapper type
        // gives a filter for "Requirement" and its child stereotypes.
        if (selectedAiAssistant.TargetEntityOrWrapperTypeFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
        {
            return GetAiAssistantStereotypeFiltersForStereoType("Requirement");
        }
        if (selectedAiAssistant.TargetEntityOrWrapperTypeFullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
        {
            return GetAiAssistantStereotypeFiltersForStereoType("TestCase");
        }

        return GetAiAssistantTargetStereotypeFiltersForStereoType();
    }

    public static QueryBrowserInfoModel GetStereoTypeDialogInputModel(this ConfigurableAiAssistantDialogModel contextViewModel, EntityId stereoTypeEntityId)
    {
        var dialogModel = new QueryBrowserInfoModel
        {
            PreLoadedEntityId = stereoTypeEntityId,
        };
        // InitNew runs after the object initializer, so PreLoadedEntityId is already set when
        // initialisation happens.
        dialogModel.InitNew(null);
        return dialogModel;
    }

    public static void SetupStereoTypeDialog(this ConfigurableAiAssistantDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel, EntityId stereoTypeEntityId)
    {
        dialogModel.AddBlacklistStereoTypes(BlacklistedStereoTypes);
        // The blacklist is added before this check, so it also applies when no stereotype is
        // preselected.
        if (stereoTypeEntityId == null )
        {
            return;
        }
        BrowserService.ExpandSelectElementBrowser(dialogModel, stereoTypeEntityId);
    }

    private static IEnumerable<Filter> GetAiAssistantStereotypeFilters(this ViewModel contextViewModel)
    {
        if (contextViewModel == null)
        {
            throw new ArgumentNullException(nameof(contextViewModel));
        }
        //show only AI Assistant, Document Template, Organization stereotypes if we are in organization context
        if (contextViewModel.OwnerEntityId != null && contextViewModel.OwnerEntityId.ContextId > 0 && contextViewModel.OwnerEntityId.ContextKind == ContextKind.Organization)
        {
            return StereoTypeFilterHelper.GetWhiteListStereoTypeFilters(FormStereoTypeFilters.SupportedOrganizationStereoTypeHierarchies, FormStereoTypeFilters.UnsupportedOrganizationStereoTypeHierarchies, StereoTypeFilterHelper.GlobalAndOrganization);
        }

        var forbiddenStereoTypes = FormStereoTypeFilters.ForbiddenStereoTypes.ToList();

        // When the activity dialog model type cannot be resolved by name, "Activity" joins the
        // forbidden stereotypes for this call only, because the list was copied with ToList.
        if (ViewModelFactory.TryGetViewModelTypeByFullName("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityDialogModel", out _) is false)
        {
            forbiddenStereoTypes.Add("Activity");
        }
        return StereoTypeFilterHelper.GetStereoTypeFiltersWithPredicateCache(forbiddenStereoTypes, StereoTypeFilterHelper.GlobalAndProject);
    }

    private static IEnumerable<Filter> GetAiAssistantStereotypeFiltersForStereoType(string rootStereoTypeName)
    {

        var combinedCondition = new CombinedCondition();
        // The filter is created first from the combined condition, and the two sub-conditions are
        // then added to that same condition object.
        var filter = combinedCondition.InitStereoTypeFilter();

        var stereoTypeNames = new HashSet<string> {
                        rootStereoTypeName
        };

        // Matches the named stereotype itself or any stereotype below it.
        combinedCondition.AddSubCondition(stereoTypeNames.InitStereoTypeIsOrIsChildByName());

        // Joined with AND, so a stereotype must match both the name test and the global stereotype
        // predicate.
        combinedCondition.AddSubCondition(StereoTypeFilterHelper.GetPredicateForProjectContextGlobalStereoTypes(Operator.AND));

        // Because this is an iterator, the condition and filter are built only when the result is
        // enumerated, and again on each enumeration.
        yield return filter;
    }

    private static IEnumerable<Filter> GetAiAssistantStereotypeFiltersForStereoType()
    {
        var forbiddenStereoTypes = FormStereoTypeFilters.ForbiddenStereoTypes.ToList();

        // Builds the filters from the AI assistant hierarchy list within global and project scope.
        return StereoTypeFilterHelper.GetStereoTypeFiltersWithPredicateCache(StereoTypeFilters.NotAvailableHierarchyStereoTypesForAiAssistant, StereoTypeFilterHelper.GlobalAndProject);
    }

    private static IEnumerable<Filter> GetAiAssistantTargetStereotypeFiltersForStereoType()
    {
        var forbiddenStereoTypes = FormStereoTypeFilters.ForbiddenStereoTypes.ToList();

        // Same as the context case, but with the hierarchy list for AI assistant targets.
        return StereoTypeFilterHelper.GetStereoTypeFiltersWithPredicateCache(StereoTypeFilters.NotAvailableHierarchyStereoTypesForAiAssistantTarget, StereoTypeFilterHelper.GlobalAndProject);
    }
}
