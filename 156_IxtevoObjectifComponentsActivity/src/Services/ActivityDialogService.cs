/*
 * Supports the activity dialog's cost list and the adding of input and output ports. Cost
 * validation sets a duplicate-name flag on each cost view model and then checks each cost's own
 * validity. Adding ports takes three steps that share two setting names. First, a query-browser
 * view model preloads the owner entity's children. Next, two filters narrow the elements that can
 * be selected. Last, AddActivityPorts turns the chosen elements into ports and fetches default
 * accepted states for their stereotypes in one service call. Element properties are read by name
 * through reflection, so a missing property gives null instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;

public static class ActivityDialogService
{
    public static bool ActivityCostAreValid(ReadOnlyObservableCollection<ActivityCostViewModel> activityCosts)
    {
        var valid = true;
        foreach (var activityCostToCheck in activityCosts)
        {
            // Each cost is compared with every other one, so the work grows with the square of the
            // count. Names are trimmed, null counts as empty, and matching is case-sensitive: "
            // Travel" and "Travel " flag each other, but "travel" does not. Two unnamed costs also
            // flag each other.
            activityCostToCheck.HasDuplicateName = activityCosts.Any(c => c != activityCostToCheck && string.Equals((c.Name ?? string.Empty).Trim(), (activityCostToCheck.Name ?? string.Empty).Trim()));
            // The flag is written before it is combined into the result, so every cost's flag is
            // refreshed even after an earlier duplicate has already made the result false. An
            // empty collection returns true.
            valid = valid && !activityCostToCheck.HasDuplicateName;
        }

        return valid;
    }

    public static bool ActivityCostAndSelfAreValid(ReadOnlyObservableCollection<ActivityCostViewModel> activityCosts)
    {
        // Running the duplicate check first refreshes every HasDuplicateName flag. If any names
        // clash, the method returns false without consulting the costs' own IsValid.
        var isValid = ActivityCostAreValid(activityCosts);
        if (!isValid)
        {
            return false;
        }
        
        return !activityCosts.Any(c => !c.IsValid);
    }

    /// <summary>
    /// Builds the view model that opens the selection dialog on the owner entity with its children
    /// loaded. The setting key differs for input and output ports, and AddActivityPorts writes to
    /// the same key after a selection.
    /// </summary>
    internal static ViewModel GetInputViewModelOfSelectionDialogForAddingOfActivityPorts(this ActivityDialogModel activityDialogModel, bool isInput)
    {
        var queryBrowserInfo = new QueryBrowserInfoModel();
        queryBrowserInfo.InitNew(null);

        queryBrowserInfo.PreLoadedEntityId = activityDialogModel.OwnerEntityId;
        queryBrowserInfo.EntityToPreloadSettingKey = isInput ? AddInputActivityPortSettingName : AddOutputActivityPortSettingName;
        queryBrowserInfo.LoadPreloadedEntityChildren = true;

        return queryBrowserInfo;
    }

    /// <summary>
    /// Returns two filters over IElement in all collections. The first keeps elements of that type
    /// but excludes dependency relationships and activities. The second keeps packages in the
    /// owner's pattern hierarchy for which no element in their hierarchy is a pattern. Both
    /// combined conditions are marked OR toward the previous condition.
    /// </summary>
    internal static IEnumerable<Filter> GetSelectionDialogFiltersForAddingOfActivityPorts(this ActivityDialogModel activityDialogModel)
    {
        const string EntityTypeParamValue = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

        #region Filter elements: => No activities, dependecy relationships

        var filterElements = new Filter
        {
            ContextType = EntityTypeParamValue,
            CollectionName = "*"
        };

        // The sub-conditions added here set no combination operator of their own, unlike those of
        // the pattern filter, whose second and third predicates are chained with AND explicitly.
        CombinedCondition conditionElements = new CombinedCondition
        {
            CombinationOperatorToPreviousCondition = Operator.OR
        };

        conditionElements.AddSubCondition(new PredicateCondition
        {
            PredicateType = "IsOfType",
            Param = EntityTypeParamValue
        });

        conditionElements.AddSubCondition(new PredicateCondition
        {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship",
            Negate = true
        });

        conditionElements.AddSubCondition(new PredicateCondition
        {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
            Negate = true
        });

        filterElements.Condition = conditionElements;
        #endregion

        #region Filter pattern and packages: => In case of non package elements also patterns are needed. => No activities

        var filterPatterns = new Filter
        {
            ContextType = EntityTypeParamValue,
            CollectionName = "*"
        };

        CombinedCondition conditionPatterns = new CombinedCondition
        {
            CombinationOperatorToPreviousCondition = Operator.OR
        };

        // The parameter is the owner entity's Id, so the hierarchy check is made relative to the
        // entity the dialog belongs to.
        conditionPatterns.AddSubCondition(new PredicateCondition
        {
            PredicateType = "IsElementInPatternHierarchy",
            Param = activityDialogModel.OwnerEntityId.Id,
            Negate = false
        });

        conditionPatterns.AddSubCondition(new PredicateCondition
        {
            PredicateType = "AnyElementInHierarchyIsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
            CombinationOperatorToPreviousCondition = Operator.AND,
            Negate = true 
        });

        conditionPatterns.AddSubCondition(new PredicateCondition
        {
            PredicateType = "IsOfType",
            Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            CombinationOperatorToPreviousCondition = Operator.AND,
            Negate = false
        });

        filterPatterns.Condition = conditionPatterns;
        #endregion

        return new[]
        {
            filterElements,
            filterPatterns
        };
    }

    internal static void AddActivityPorts(this ActivityDialogModel activityDialogModel, SelectElementsDialogModel dialogModel, bool isInput)
    {
        List<EntityId> stereotypeIds = new List<EntityId>();
        // Elements that are not IElement entities, or that already exist as a port of the same
        // direction, are dropped here. The list is materialized so that both loops below and the
        // settings save see the same elements.
        List<ViewModel> selectedElements = dialogModel.SelectedElements.Where(vm => activityDialogModel.IsValidForActivityPort(vm, isInput)).ToList();

        foreach (ViewModel selectedElement in selectedElements)
        {
            // Distinct, non-null stereotype ids are collected so that the accepted-states query
            // runs once per call rather than once per element.
            EntityId stereotypeId = selectedElement.GetPropertyValue<EntityId>("StereoTypeId");

            if (stereotypeId != null && !stereotypeIds.Contains(stereotypeId))
            {
                stereotypeIds.Add(stereotypeId);
            }
        }

        List<DefaultAcceptedStatesViewModel> defaultAcceptedStates = new List<DefaultAcceptedStatesViewModel>();
        // With no stereotypes the service call is skipped, and no port receives default states.
        if (stereotypeIds.Count > 0)
        {
            DefaultAcceptedStatesRequestViewModel requestViewModel = new DefaultAcceptedStatesRequestViewModel();
            requestViewModel.Init(null, null);
            requestViewModel.IsInput = isInput;
            requestViewModel.StereotypeIds = stereotypeIds;
            // When the dialog's own EntityId is null, the owner entity's id is passed as the
            // operation's context instead.
            EntityId entityId = activityDialogModel.EntityId ?? activityDialogModel.OwnerEntityId;

            DefaultAcceptedStatesResponseViewModel responseViewModel =
                    ViewModelService.ExecuteOperation(
                        QueryAcceptedStatesModelServiceId,
                        QueryAcceptedStatesOperationId,
                        activityDialogModel,
                        entityId,
                        new[]
                        {
                            requestViewModel,
                        },
                        Array.Empty<Filter>(),
                        Array.Empty<ViewModel>(),
                        false) as DefaultAcceptedStatesResponseViewModel;

            // A missing or differently typed response leaves the default list empty; ports are
            // still created, just without accepted states.
            if (responseViewModel != null)
            {
                defaultAcceptedStates = responseViewModel.DefaultAcceptedStates.ToList();
            }
        }

        foreach (ViewModel selectedElement in selectedElements)
        {
            ActivityDialogActivityPortViewModel portViewModel = activityDialogModel.CreateItemInActivityPorts(true);

            EntityId elementId = selectedElement.EntityId;
            // These reflection reads give null when the element's view model lacks the property,
            // and the port is then initialized with that null.
            string name = selectedElement.GetPropertyValue<string>("Name");
            EntityId stereoTypeId = selectedElement.GetPropertyValue<EntityId>("StereoTypeId");
            string stereotypeName = selectedElement.GetPropertyValue<string>("StereoTypeName");

            portViewModel.Init(elementId, name, stereoTypeId, stereotypeName, isInput);

            // Matching ignores the id version, so an element whose stereotype id differs only in
            // version still picks up that stereotype's defaults.
            DefaultAcceptedStatesViewModel stateVm = defaultAcceptedStates.FirstOrDefault(vm => vm.StereotypeId.EqualsIgnoreVersion(stereoTypeId));

            if (stateVm != null)
            {
                foreach (AcceptedActivityPortStateViewModel state in stateVm.AcceptedStates)
                {
                    portViewModel.CreateItemInAcceptedStates(true).Init(state.StateElementName, state.StateElementId, state.Icon);
                }

                // Only ports that received default states are cached here.
                ViewModelCache.Instance.CacheViewModel(portViewModel, true);
            }
        }

        // selection settings should be saved only once independent of the selected itdems count => first item will be used
        ViewModel firstSelectedElement = selectedElements.FirstOrDefault();

        if (firstSelectedElement != null && firstSelectedElement.ParentViewModel != null)
        {
            SelectElementSettingsService.SaveAsync(firstSelectedElement, isInput ? AddInputActivityPortSettingName : AddOutputActivityPortSettingName);
        }
    }

    /// <summary>
    /// Accepts only elements whose supertype id is exactly the IElement type name. It rejects
    /// elements already present as a port of the same direction, comparing ids while ignoring
    /// version, so one element may be both an input and an output port.
    /// </summary>
    private static bool IsValidForActivityPort(this ActivityDialogModel dialog, ViewModel viewModel, bool isInput)
    {
        if (viewModel.EntityId.EntitySuperTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement")
        {
            return false;
        }

        return !dialog.ActivityPorts.Any(ap => ap.IsInput == isInput && ap.ElementId.EqualsIgnoreVersion(viewModel.EntityId));
    }

    /// <summary>
    /// Reads a public property by name from the runtime type of the view model. It returns null
    /// when no such property exists or its value is not a TValueType, which is why TValueType is
    /// limited to reference types.
    /// </summary>
    private static TValueType GetPropertyValue<TValueType>(this ViewModel contextViewModel, string propertyName) where TValueType : class
    {
        var propertyInfo = GetPropertyInfo(contextViewModel, propertyName);
        if (propertyInfo == null)
        {
            return default(TValueType);
        }

        return propertyInfo.GetValue(contextViewModel) as TValueType;
    }

    private static PropertyInfo GetPropertyInfo(this ViewModel contextViewModel, string propertyName)
    {
        return contextViewModel.GetType().GetProperty(propertyName);
    }

    /// <summary>
    /// Model service and operation identifiers passed to ViewModelService.ExecuteOperation for the
    /// default accepted-states query.
    /// </summary>
    private static readonly string QueryAcceptedStatesModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDialogService";
    private static readonly string QueryAcceptedStatesOperationId = "QueryDefaultAcceptedStates";

    /// <summary>
    /// Setting keys, one per port direction, shared by the preload view model and the settings
    /// save.
    /// </summary>
    private static readonly string AddInputActivityPortSettingName = "ActivityDialogAddInputActivityPortSetting";
    private static readonly string AddOutputActivityPortSettingName = "ActivityDialogAddOutputActivityPortSetting";
}
