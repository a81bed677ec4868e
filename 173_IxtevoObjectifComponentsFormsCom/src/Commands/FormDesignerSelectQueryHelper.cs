/*
 * Extension helpers behind the form designer's select-query property: they build the query browser
 * dialog, limit what it shows and accepts, and turn the user's pick into form reference entries on
 * the designer window. GetInputViewModel creates the browser model, SetupSelectQueryDialog
 * pre-expands the currently referenced query and registers acceptable types, GetSelectQueryFilters
 * builds the tree filters, and ProcessSelectQuerySelection writes the result back. Hierarchical
 * queries are offered and accepted only for FormReferenceKind.Display usage. The picked element is
 * remembered under SETTING_KEY so the browser can preload it next time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;

internal static class FormDesignerSelectQueryHelper
{
    /// <summary>
    /// The same key drives the preload in GetInputViewModel and the save in
    /// SaveSelectQuerySettings, so the last pick is restored only while both use it.
    /// </summary>
    private const string SETTING_KEY = "FormDesignerPropertiesItemSelectQueryInstanceSetting";
    /// <summary>
    /// Service id passed to ViewModelService.ExecuteOperation in ProcessSelectQuerySelection; the
    /// operation ids below choose which conversion it runs.
    /// </summary>
    private const string QueryQueryInstanceModelServiceId =
        "Ixtevo.Objectif.Components.FormsComponent.FormsServices.FormDesignerService";

    private const string QueryQueryInstanceModelOperationId = "QueryQueryInstance";
    private const string QueryHierarchicalQueryModelOperationId = "QueryHierarchicalQuery";

    /// <summary>
    /// Matched as strings, so the switch and the dialog's valid-type list depend on these equalling
    /// the runtime type names exactly.
    /// </summary>
    private const string QueryViewModelType =
        "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemQueryViewModel";

    private const string HierarchicalQueryViewModelType =
        "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.SystemHierarchicalQueryViewModel";

    /// <summary>
    /// Predicate names for the query filters; each takes a parameter built from relationship target
    /// types.
    /// </summary>
    private const string QueryInstanceHasAnyContextOfPredicate = "QueryInstanceHasAnyContextOf";
    private const string HierarchicalQueryHasAnyContextsOf = "HierarchicalQueryHasAnyContextsOf";

    /// <summary>
    /// Builds a fresh browser model that preloads the entity saved under SETTING_KEY together with
    /// its children; the context view model is not read.
    /// </summary>
    internal static ViewModel GetInputViewModel(this FormDesignerPropertiesItemViewModel contextViewModel)
    {
        var selectElementDialog = new QueryBrowserInfoModel();
        selectElementDialog.InitNew();
        selectElementDialog.EntityToPreloadSettingKey = SETTING_KEY;
        selectElementDialog.LoadPreloadedEntityChildren = true;
        return selectElementDialog;
    }

    /// <summary>
    /// True only when the item offers query selection and the designer is editable; a null context
    /// fails the pattern and gives false.
    /// </summary>
    internal static bool CanExecute(this FormDesignerPropertiesItemViewModel contextViewModel)
    {
        return contextViewModel is { IsSelectQueryInstanceAvailable: true, IsDesignerReadOnly: false };
    }

    internal static void SetupSelectQueryDialog<TDialogModel>(
        this FormDesignerPropertiesItemViewModel contextViewModel,
        TDialogModel selectElementDialog)
        where TDialogModel : ViewModel, IBrowserWithSelectionValidation
    {
        // Without a FormDesignerWindowModel at the top, nothing is configured and no valid types
        // are added.
        if (contextViewModel.TopMostViewModel is not FormDesignerWindowModel formDesignerWindowModel) return;

        var selectedFormReferenceViewModel =
            formDesignerWindowModel.GetSelectedFormReference(contextViewModel.QueryUsage);
        if (selectedFormReferenceViewModel != null)
        {
            // The query instance id wins when a reference carries both ids.
            var selectedQueryId = selectedFormReferenceViewModel.QueryInstanceId ??
                                  selectedFormReferenceViewModel.HierarchicalQueryId;
            if (selectedQueryId != null)
                BrowserService
                    .ExpandSelectElementBrowserWithChildren(selectElementDialog, selectedQueryId);
        }

        // Plain queries are always accepted; hierarchical ones only for Display, matching the
        // switch in ProcessSelectQuerySelection.
        selectElementDialog.AddValidViewModelTypeByFullName(QueryViewModelType);
        if (contextViewModel.QueryUsage == FormReferenceKind.Display)
            selectElementDialog.AddValidViewModelTypeByFullName(HierarchicalQueryViewModelType);
    }

    /// <summary>
    /// Applies the pick to every control selected in the properties pane and always returns null. A
    /// null pick clears the existing references; a pick of another type leaves them untouched but
    /// still refreshes the designer and saves the setting.
    /// </summary>
    internal static IEnumerable<ViewModel>? ProcessSelectQuerySelection(
        this FormDesignerPropertiesItemViewModel contextViewModel,
        ViewModel? selectedElement)
    {
        if (contextViewModel.TopMostViewModel is not FormDesignerWindowModel formDesignerWindowModel) return null;

        // Taken once as a list, so clearing and re-creating the references work on the same
        // controls.
        var selectedControls = formDesignerWindowModel.PropertiesPane.GetSelecetedControls().ToList();

        if (selectedElement == null)
        {
            formDesignerWindowModel.ClearExistingFormReferences(contextViewModel, selectedControls);
            formDesignerWindowModel.UpdatePostSelectionServices();
            return null;
        }

        ViewModel? selectedQuery = null;
        string? queryModelOperationId = null;

        // Select the input model of the model service query to create the selected queryInstance
        switch (selectedElement.GetType().FullName)
        {
            case QueryViewModelType:
                selectedQuery = selectedElement;
                queryModelOperationId = QueryQueryInstanceModelOperationId;
                break;
            case HierarchicalQueryViewModelType:
                // A hierarchical query picked for any other usage leaves selectedQuery null and is
                // ignored.
                if (contextViewModel.QueryUsage == FormReferenceKind.Display)
                {
                    selectedQuery = selectedElement;
                    queryModelOperationId = QueryHierarchicalQueryModelOperationId;
                }

                break;
        }

        if (selectedQuery != null)
        {
            // Existing references are cleared only once the pick is known to be usable.
            formDesignerWindowModel.ClearExistingFormReferences(contextViewModel, selectedControls);

            // The selected query is passed both as context and as input, with an empty list of
            // further items; the direct cast throws if the operation returns another type.
            var selectedQueryReference = (FormReferenceViewModel)ViewModelService.ExecuteOperation(
                QueryQueryInstanceModelServiceId,
                queryModelOperationId,
                selectedQuery,
                selectedQuery,
                new List<ViewModel>());

            // One new child reference per selected control, taking control name, usage and form id
            // from the designer and query ids, names, context type data and properties from the
            // service result.
            foreach (var selectedControl in selectedControls)
            {
                var formReferenceViewModel = formDesignerWindowModel.CreateItemInChildFormReferences();
                formReferenceViewModel.ControlName = selectedControl.Name;
                formReferenceViewModel.ReferenceKind = contextViewModel.QueryUsage;
                formReferenceViewModel.FormId = formDesignerWindowModel.EntityId;
                formReferenceViewModel.QueryInstanceId = selectedQueryReference.QueryInstanceId;
                formReferenceViewModel.QueryInstanceName = selectedQueryReference.QueryInstanceName;
                formReferenceViewModel.HierarchicalQueryId = selectedQueryReference.HierarchicalQueryId;
                formReferenceViewModel.HierarchicalQueryName = selectedQueryReference.HierarchicalQueryName;
                formReferenceViewModel.QueryContextEntityTypeFullName =
                    selectedQueryReference.QueryContextEntityTypeFullName;
                formReferenceViewModel.QueryContextEntityStereoTypeHierarchy =
                    selectedQueryReference.QueryContextEntityStereoTypeHierarchy;
                formReferenceViewModel.SetQueryProperties(selectedQueryReference.QueryProperties);
            }

            contextViewModel.ElementReferenceName = selectedQueryReference.SelectedQueryName;
        }

        formDesignerWindowModel.UpdateChildFormReferences();
        formDesignerWindowModel.UpdatePostSelectionServices();

        // Remembers the pick so the next browser opens on it.
        if (selectedElement != null)
            SaveSelectQuerySettings(selectedElement);
        return null;
    }

    /// <summary>
    /// Packages pass only if something beneath them is a query, elements only if they are packages
    /// or queries, and query instances only if their context matches the relationship target types
    /// of the bound property. For Display usage, hierarchical queries join each level and get their
    /// own filter.
    /// </summary>
    internal static IEnumerable<Filter> GetSelectQueryFilters(this FormDesignerPropertiesItemViewModel contextViewModel)
    {
        string? propertyRelationshipTargetTypeFilterValue = null;
        string? propertyRelationshipStereoType = null;
        var formDesignerWindowModel = contextViewModel.TopMostViewModel as FormDesignerWindowModel;

        // Looks for the bound 'Property' item whose relationship is available in the current
        // context; when none is found, both filter values stay null.
        var boundRelationShipPropItem = formDesignerWindowModel?.PropertiesPane.TryFindPropertyItem(
            item => item.ShortTechnicalName == "Property"
                    && item.IsBoundToProperty
                    && item.RelationshipProperty != RelationshipPropertyKind.None
                    && item.AvailableInContext);
        if (boundRelationShipPropItem != null)
        {
            var formProp = GetMatchingFormProperty(
                formDesignerWindowModel.FormSelectPropertyDialog,
                boundRelationShipPropItem);
            if (formProp != null)
            {
                // Target types always feed the context filter; the relationship type, with its
                // stereotype after '|', is added as an alternative only for non-Display usage,
                // e.g. type A with stereotype B gives 'A|B'.
                propertyRelationshipTargetTypeFilterValue = InitRelationshipTargetTypeFilters(formProp);
                if (contextViewModel.QueryUsage != FormReferenceKind.Display &&
                    !string.IsNullOrEmpty(formProp.RelationshipType))
                {
                    propertyRelationshipStereoType = formProp.RelationshipType;
                    if (!string.IsNullOrEmpty(formProp.RelationshipStereoType))
                        propertyRelationshipStereoType += "|" + formProp.RelationshipStereoType;
                }
            }
        }

        // Filter only packages that contain at least one querie in one of the sub-packages
        var packageFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
        var hasQueryCondition = InitCombinedCondition(packageFilter)
            .AddAnyElementInHierarchyHasStereotypeCondition("QueryInstance");

        var queryFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement");
        var queryElementCondition = InitCombinedCondition(queryFilter)
            .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
                Operator.OR);

        var queryInstanceFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance");
        var subCondition = InitCombinedCondition(queryInstanceFilter)
            .AddSubCondition(QueryInstanceHasAnyContextOfPredicate, propertyRelationshipTargetTypeFilterValue);
        if (!string.IsNullOrEmpty(propertyRelationshipStereoType))
            subCondition.AddSubCondition(QueryInstanceHasAnyContextOfPredicate,
                propertyRelationshipStereoType, Operator.OR);

        var filters = new List<Filter>
        {
            queryInstanceFilter,
            queryFilter,
            packageFilter
        };

        if (contextViewModel.QueryUsage == FormReferenceKind.Display)
        {
            hasQueryCondition.AddAnyElementInHierarchyHasStereotypeCondition("HierarchicalQuery", Operator.OR);
            queryElementCondition.AddIsOfTypeCondition(
                "Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery", Operator.OR);
            var hierarchicalQueryFilter =
                CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery");
            hierarchicalQueryFilter.Condition = new PredicateCondition
            {
                PredicateType = HierarchicalQueryHasAnyContextsOf,
                Param = propertyRelationshipTargetTypeFilterValue
            };

            // Final order is hierarchical query, query instance, element, package.
            filters.Insert(0, hierarchicalQueryFilter);
        }

        return filters;
    }

    /// <summary>
    /// Elements without a parent view model are not saved.
    /// </summary>
    internal static void SaveSelectQuerySettings(this ViewModel selectedViewModel)
    {
        if (selectedViewModel.ParentViewModel == null) return;
        SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
    }

    private static Filter CreateFilter(string contextType, string collectionName = "*")
    {
        return new Filter
        {
            ContextType = contextType,
            CollectionName = collectionName
        };
    }

    /// <summary>
    /// The returned condition is already attached to the filter, so conditions chained onto it
    /// later still apply to that filter.
    /// </summary>
    private static CombinedCondition InitCombinedCondition(Filter filter)
    {
        var combinedCondition = new CombinedCondition();
        filter.Condition = combinedCondition;
        return combinedCondition;
    }

    /// <summary>
    /// A plain name is searched among the form properties; 'Join.Prop' is searched among the
    /// properties of each join whose navigation property is 'Join', returning the first match.
    /// Names with more than one dot give null.
    /// </summary>
    private static FormPropertyViewModel? GetMatchingFormProperty(
        FormSelectPropertyDialogModel formSelectPropertyDialog,
        FormDesignerPropertiesItemViewModel boundPropItem)
    {
        var names = boundPropItem.BoundPropertyName.Split('.');
        switch (names.Length)
        {
            case 1:
                return GetMatchingFormProperty(formSelectPropertyDialog.FormProperties,
                    boundPropItem.BoundPropertyName, boundPropItem.ContextIsSource);
            case 2:
                foreach (var formJoin in formSelectPropertyDialog.FormJoins)
                {
                    if (formJoin.NavigationProperty != names[0]) continue;
                    var formProp = GetMatchingFormProperty(formJoin.FormProperties, names[1],
                        boundPropItem.ContextIsSource);
                    if (formProp != null)
                        return formProp;
                }

                return null;
            default:
                return null;
        }
    }

    private static FormPropertyViewModel? GetMatchingFormProperty(
        IReadOnlyCollection<FormPropertyViewModel> formProperties,
        string propertyName, bool? contextIsSource)
    {
        foreach (var prop in
                 formProperties)
        {
            if (IsValidMatchingRelationshipProperty(prop, propertyName, contextIsSource))
                return prop;
        }

        return null;
    }

    /// <summary>
    /// Both name and ContextIsSource must agree, so the same property seen from the other end of
    /// the relationship is not taken; null matches only null.
    /// </summary>
    private static bool IsValidMatchingRelationshipProperty(FormPropertyViewModel property, string propertyName,
        bool? contextIsSource)
    {
        return property.PropertyName == propertyName &&
               property.ContextIsSource == contextIsSource;
    }

    /// <summary>
    /// Joins each target type, with its stereotype after '|' when present, using ';': {A: "S", B:
    /// ""} gives "A|S;B". Null keys are skipped, and null is returned when nothing is left.
    /// </summary>
    private static string? InitRelationshipTargetTypeFilters(FormPropertyViewModel property)
    {
        IList<string> propertyRelationshipTargetTypeFilterValues = new List<string>();

        if (property.RelationshipTargetTypes == null)
            return null;

        foreach (var kvp in property.RelationshipTargetTypes)
        {
            if (kvp.Key == null) continue;
            var prop = kvp.Key;
            if (!string.IsNullOrEmpty(kvp.Value))
                prop += "|" + kvp.Value;
            propertyRelationshipTargetTypeFilterValues.Add(prop);
        }

        if (propertyRelationshipTargetTypeFilterValues.Count > 0)
        {
            return string.Join(";", propertyRelationshipTargetTypeFilterValues);
        }

        return null;
    }
}
