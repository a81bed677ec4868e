/*
 * Adjusts related designer properties of the selected form control after a bound property changes.
 * For each property item, the read-only or enabled flag and the default label caption are derived
 * from the matching entry in the select-property dialog's properties and joins. The sorting kind,
 * the query instance reference and the date/time box type are then updated. A bound name is
 * resolved either directly in the dialog's properties or as a dotted "navigation.property" path
 * through a join, and each helper repeats that lookup itself. Some steps apply changed items to
 * the selected controls through the presenter's ChangeSelectedControlProperties.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;

/// <summary>
///  Adapt the properties of the form control in the property pane after the selection of an attribute.
/// </summary>
public static class PostSelectPropertyService
{
    /// <summary>
    /// Evaluates changed bound properties of the property to adapt some other properties
    /// </summary>
    public static void HandleBoundPropertyChanged(FormDesignerPropertiesPresenterViewModel presenter)
    {
        if (presenter == null)
        {
            return;
        }

        // Each property item among the presenter's children is handled on its own, and the boolean
        // results of the per-item overload are not used here.
        var propertyItems = presenter.GetAllChildren(true).OfType<FormDesignerPropertiesItemViewModel>();

        if (propertyItems == null || !propertyItems.Any())
        {
            return;
        }

        foreach (var propertyItem in propertyItems)
        {
            HandleBoundPropertyChanged(propertyItem, presenter);
        }
    }

    /// <summary>
    /// Runs the adjustments for one property item and returns true when one of them reported a
    /// change. The two flags only matter to the label step, which does nothing unless at least one
    /// of them is true.
    /// </summary>
    public static bool HandleBoundPropertyChanged(FormDesignerPropertiesItemViewModel propertyItem, FormDesignerPropertiesPresenterViewModel presenter, bool propertyChangedByLostFocusOrEnterKey = false, bool bindingSetBySelectionDialog = false)
    {
        if (propertyItem == null || presenter == null)
        {
            return false;
        }

        var res = false;

        // The compound |= evaluates the right-hand call every time, so both the read-only step and
        // the label step always run, even once res is already true.
        res |= SetIsReadOnly(propertyItem, presenter);
        res |= SetInitalLabelForControl(propertyItem, presenter, propertyChangedByLostFocusOrEnterKey, bindingSetBySelectionDialog);

        //Order of calls is important
        if (SetSortingKind(propertyItem) |
            ResetSelectedQueryInstance(propertyItem))
        {
            // This return is reached only when ResetSelectedQueryInstance cleared a query instance
            // reference. The single | still ran SetSortingKind first, and SetSortingKind returns
            // false on every path. Returning here skips SetDateTimeBoxType for this item.
            return true;
        }

        if (SetDateTimeBoxType(propertyItem))
        {
            return true;
        }

        // True if the read-only/enabled step or the label step wrote a value.
        return res;
    }

    /// <summary>
    /// Foreach frequently used property 'Label' of the form control type there must be
    /// a property 'Caption' and a Property 'Visibility' available for collections.
    /// </summary>
    private static bool SetInitalLabelForControl(FormDesignerPropertiesItemViewModel propertyItem, FormDesignerPropertiesPresenterViewModel presenter, bool propertyChangedByLostFocusOrEnterKey, bool bindingSetBySelectionDialog = false)
    {
        // Captions are only touched when the edit was committed by losing focus, by pressing
        // Enter, or through the selection dialog. Any other change returns false without looking
        // at captions.
        if (!propertyChangedByLostFocusOrEnterKey && !bindingSetBySelectionDialog)
        {
            return false;
        }

        if (propertyItem.IsBindable && propertyItem.IsEditableProperty)
        {
            var selectionPropertyDialog = FormDesignerHelper.GetSelectPropertyDialog(propertyItem);
            if (selectionPropertyDialog == null)
            {
                return false;
            }

            FormJoinViewModel join = null;
            // The bound name is first tried as a direct property of the dialog. Otherwise it is
            // treated as a dotted path whose first segment names a join.
            var formProperty = selectionPropertyDialog.FormProperties.FirstOrDefault(prop => prop.PropertyName == propertyItem.BoundPropertyName);
            if (formProperty == null)
            {
                if (string.IsNullOrEmpty(propertyItem.BoundPropertyName))
                {
                    return false;
                }

                // For example, "Customer.Name" splits into ["Customer", "Name"]. Empty segments
                // from leading, trailing or doubled dots are dropped.
                var splitPropertyName = propertyItem.BoundPropertyName.Split(['.'], StringSplitOptions.RemoveEmptyEntries);
                if (splitPropertyName.Length < 1)
                {
                    return false;
                }

                join = selectionPropertyDialog.FormJoins.FirstOrDefault(join => join.NavigationProperty == splitPropertyName[0]);
                if (join == null)
                {
                    return false;
                }

                // Only a two-segment path resolves a property inside the join. With one segment,
                // or three or more, join stays set and formProperty stays null, so the caption
                // becomes just the join's localized name.
                if (splitPropertyName.Length == 2)
                {
                    formProperty = join.FormProperties.FirstOrDefault(prop => prop.PropertyName == splitPropertyName[1]);
                }
            }

            if (formProperty == null && join == null)
            {
                return false;
            }

            // The display name is the join name, a dot, then the property display name. For
            // example, join "Customer" with property "Name" gives "Customer.Name", a join alone
            // gives "Customer", and a direct property gives just "Name".
            var displayName = string.Empty;
            if (join != null)
            {
                displayName = join.LocalizedNavigationProperty;
                if (formProperty != null)
                {
                    displayName += ".";
                }
            }

            if (formProperty != null)
            {
                displayName += formProperty.DisplayName;
            }

            // Collects the string-typed Caption items of the Labels collection that sit in the
            // frequently used group and are available in the current context.
            var propertyItems = FormDesignerHelper.GetPropertiesItems(propertyItem, item => item.ShortTechnicalName == "Caption" && item.IsCollectionPropertyItem && item.CollectionPropertyName == "Labels" && item.IsFrequentlyUsed && item.IsItemInFrequentlyUsedPropertiesGroup && item.RelationshipProperty == RelationshipPropertyKind.None && item.GetSupportedTypes().Contains(typeof(string).FullName) && item.ElementReference == ElementReferenceKind.None && item.AvailableInContext);
            if (propertyItems == null)
            {
                return false;
            }

            // With two or more captions, the update goes ahead only if at most one Labels
            // Visibility entry is Visible. With no captions there is nothing to set.
            if (propertyItems.Count() >= 2)
            {
                var visibilityItems = FormDesignerHelper.GetPropertiesItems(propertyItem, item => item.ShortTechnicalName == "Visibility" && item.IsCollectionPropertyItem && item.CollectionPropertyName == "Labels" && item.IsFrequentlyUsed && item.IsItemInFrequentlyUsedPropertiesGroup && item.RelationshipProperty == RelationshipPropertyKind.None && item.EnumType == typeof(VisibilityKind) && item.ElementReference == ElementReferenceKind.None && item.AvailableInContext);
                if (visibilityItems == null ||
                    visibilityItems.Count(item => item.Value != null && item.Value.Equals(VisibilityKind.Visible)) > 1)
                {
                    return false;
                }
            }
            else if (propertyItems.Count() < 1)
            {
                return false;
            }

            var anySet = false;
            foreach (var item in propertyItems)
            {
                // Only captions still holding the text "Label" are replaced, and any other caption
                // text is kept. Each replacement is applied to the selected controls at once.
                if (item.Value != null && item.Value.Equals("Label") && !string.IsNullOrEmpty(displayName))
                {
                    item.Value = displayName;
                    presenter.ChangeSelectedControlProperties(item, false);
                    anySet = true;
                }
            }

            return anySet;
        }

        return false;
    }

    /// <summary>
    /// Mirrors the bound entity property's read-only state onto the control: directly on an
    /// IsReadOnly item if one is found, otherwise inverted on IsEnabled. Returns true whenever one
    /// of those items was written, even if its value stayed the same.
    /// </summary>
    private static bool SetIsReadOnly(FormDesignerPropertiesItemViewModel propertyItem, FormDesignerPropertiesPresenterViewModel presenter)
    {
        if (propertyItem.IsBindable && propertyItem.IsEditableProperty)
        {
            var selectionPropertyDialog = FormDesignerHelper.GetSelectPropertyDialog(propertyItem);
            if (selectionPropertyDialog == null)
            {
                return false;
            }

            FormJoinViewModel join = null;
            var formProperty = selectionPropertyDialog.FormProperties.FirstOrDefault(prop => prop.PropertyName == propertyItem.BoundPropertyName);
            if (formProperty == null)
            {
                if (string.IsNullOrEmpty(propertyItem.BoundPropertyName))
                {
                    return false;
                }

                var splitPropertyName = propertyItem.BoundPropertyName.Split(['.'], StringSplitOptions.RemoveEmptyEntries);
                if (splitPropertyName.Length < 1)
                {
                    return false;
                }

                // Unlike the label step, a missing join is not a reason to stop here. isReadOnly
                // then falls back to false.
                join = selectionPropertyDialog.FormJoins.FirstOrDefault(join => join.NavigationProperty == splitPropertyName[0]);
                if (join != null && splitPropertyName.Length == 2)
                {
                    formProperty = join.FormProperties.FirstOrDefault(prop => prop.PropertyName == splitPropertyName[1]);
                }
            }

            // The resolved property's flag wins, then the join's flag, otherwise false. For
            // example, a path with three segments only uses the join's flag, because formProperty
            // stays null.
            var isReadOnly = formProperty != null ? formProperty.IsReadOnly :
                join != null ? join.IsReadOnly : false;

            var isReadOnlyItem = FormDesignerHelper.GetPropertiesItem(propertyItem, item => item.ShortTechnicalName == "IsReadOnly" && item.RelationshipProperty == RelationshipPropertyKind.None && item.GetSupportedTypes().Contains(typeof(bool).FullName) && item.ElementReference == ElementReferenceKind.None && item.AvailableInContext);
            if (isReadOnlyItem != null)
            {
                // A resolved property with a relationship type is also forced read-only when the
                // edited item is not itself a relationship property item.
                isReadOnlyItem.Value = isReadOnly || (formProperty != null && formProperty.RelationshipType != null && propertyItem.RelationshipProperty == RelationshipPropertyKind.None);
                isReadOnlyItem.FireRelevantPropertiesChanged();
                presenter.ChangeSelectedControlProperties(isReadOnlyItem, false);
                return true;
            }
            else
            {
                var isEnabledItem = FormDesignerHelper.GetPropertiesItem(propertyItem, item => item.ShortTechnicalName == "IsEnabled" && item.RelationshipProperty == RelationshipPropertyKind.None && item.GetSupportedTypes().Contains(typeof(bool).FullName) && item.ElementReference == ElementReferenceKind.None && item.AvailableInContext);
                if (isEnabledItem == null)
                {
                    return false;
                }

                // IsEnabled carries the inverse, so a read-only source gives false.
                isEnabledItem.Value = !isReadOnly;
                isEnabledItem.FireRelevantPropertiesChanged();
                presenter.ChangeSelectedControlProperties(isEnabledItem, false);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The 'QueryInstance' property is only used in conjunction with Property.RelationshipProperty and should be removed/invisible
    /// for all other relationship properties.
    /// </summary>
    private static bool ResetSelectedQueryInstance(FormDesignerPropertiesItemViewModel propertyItem)
    {
        // Applies only to the Property item when it acts as a relationship property item. The
        // query instance reference is searched for across the whole properties pane.
        if (propertyItem.ShortTechnicalName == "Property" && propertyItem.RelationshipProperty != RelationshipPropertyKind.None)
        {
            var formDesignerWindowModel = propertyItem.TopMostViewModel as FormDesignerWindowModel;
            if (formDesignerWindowModel != null)
            {
                var queryInstanceItem = formDesignerWindowModel.PropertiesPane.TryFindPropertyItem(item => item.ShortTechnicalName == "QueryInstance"
                    && item.ElementReference == ElementReferenceKind.QueryInstance && item.AvailableInContext);

                if (queryInstanceItem != null)
                {
                    // Clearing the reference name and the existing form references of the selected
                    // controls detaches the query instance. Returning true makes the caller stop
                    // before the date/time step.
                    queryInstanceItem.ElementReferenceName = null;
                    formDesignerWindowModel.ClearExistingFormReferences(queryInstanceItem, formDesignerWindowModel.PropertiesPane.GetSelecetedControls());

                    return true;
                }
            }
        }

        return false;
    }

    private static bool SetDateTimeBoxType(FormDesignerPropertiesItemViewModel propertyItem)
    {
        // Only the Value item of a DateTime or nullable DateTime control with no relationship role
        // is considered.
        if (propertyItem.ShortTechnicalName == "Value")
        {
            if (propertyItem.TypeName == typeof(DateTime).FullName || propertyItem.TypeName == typeof(Nullable<DateTime>).FullName)
            {
                if (propertyItem.RelationshipProperty == RelationshipPropertyKind.None)
                {
                    var selectionPropertyDialog = FormDesignerHelper.GetSelectPropertyDialog(propertyItem);
                    if (selectionPropertyDialog == null)
                    {
                        return false;
                    }

                    var formProperty = selectionPropertyDialog.FormProperties.FirstOrDefault(prop => prop.PropertyName == propertyItem.BoundPropertyName);
                    if (formProperty == null)
                    {
                        if (string.IsNullOrEmpty(propertyItem.BoundPropertyName))
                        {
                            return false;
                        }

                        var splitPropertyName = propertyItem.BoundPropertyName.Split(['.'], StringSplitOptions.RemoveEmptyEntries);
                        // Here a dotted name must have exactly two segments, such as "Order.Date".
                        // One segment, or three, leaves the box type unchanged.
                        if (splitPropertyName.Length != 2)
                        {
                            return false;
                        }

                        var join = selectionPropertyDialog.FormJoins.FirstOrDefault(join => join.NavigationProperty == splitPropertyName[0]);
                        if (join == null)
                        {
                            return false;
                        }

                        formProperty = join.FormProperties.FirstOrDefault(prop => prop.PropertyName == splitPropertyName[1]);
                    }

                    if (formProperty == null || string.IsNullOrEmpty(formProperty.PropertyType))
                    {
                        return false;
                    }

                    // PropertyType is parsed into PropertyTypeType. An unparsable name leaves the
                    // box type unchanged.
                    if (!Enum.TryParse(formProperty.PropertyType, out PropertyTypeType propertyType))
                    {
                        return false;
                    }

                    var formControlDateTimeBoxTypeItem = FormDesignerHelper.GetPropertiesItem(propertyItem, item => item.ShortTechnicalName == "Type" && item.RelationshipProperty == RelationshipPropertyKind.None && item.EnumType == typeof(FormControlDateTimeBoxType) && item.ElementReference == ElementReferenceKind.None && item.AvailableInContext);
                    if (formControlDateTimeBoxTypeItem == null)
                    {
                        return false;
                    }

                    // A datetime property selects the DateTime box and a timespan property selects
                    // the Time box. Any other type keeps the current value and returns false.
                    switch (propertyType)
                    {
                        case PropertyTypeType.PTT_DATETIMEPROPERTY:
                            formControlDateTimeBoxTypeItem.Value = FormControlDateTimeBoxType.DateTime;
                            return true;
                        case PropertyTypeType.PTT_TIMESPANPROPERTY:
                            formControlDateTimeBoxTypeItem.Value = FormControlDateTimeBoxType.Time;
                            return true;
                        default:
                            break;
                    }
                }
            }
        }

        return false;
    }

    private static bool SetSortingKind(FormDesignerPropertiesItemViewModel propertyItem)
    {
        // Only items acting as relationship targets get a default sorting.
        if (propertyItem.RelationshipProperty == RelationshipPropertyKind.Target)
        {
            var selectionPropertyDialog = FormDesignerHelper.GetSelectPropertyDialog(propertyItem);
            if (selectionPropertyDialog == null)
            {
                return false;
            }

            var formProperty = selectionPropertyDialog.FormProperties.FirstOrDefault(prop => prop.PropertyName == propertyItem.BoundPropertyName);
            if (formProperty == null)
            {
                if (string.IsNullOrEmpty(propertyItem.BoundPropertyName))
                {
                    return false;
                }

                var splitPropertyName = propertyItem.BoundPropertyName.Split(['.'], StringSplitOptions.RemoveEmptyEntries);
                if (splitPropertyName.Length != 2)
                {
                    return false;
                }

                var join = selectionPropertyDialog.FormJoins.FirstOrDefault(join => join.NavigationProperty == splitPropertyName[0]);
                if (join == null)
                {
                    return false;
                }

                formProperty = join.FormProperties.FirstOrDefault(prop => prop.PropertyName == splitPropertyName[1]);
            }

            if (formProperty == null || string.IsNullOrEmpty(formProperty.PropertyType))
            {
                return false;
            }

            // Ordered relationships default to sorting by position, and all others to sorting by
            // name.
            var supportsOrdering = formProperty.IsOrderedRelationship;

            var typeItem = FormDesignerHelper.GetPropertiesItem(propertyItem, item => item.ShortTechnicalName == "Sorting" && item.RelationshipProperty == RelationshipPropertyKind.None && item.EnumType == typeof(RelationshipSortingKind) && item.ElementReference == ElementReferenceKind.None && item.AvailableInContext);
            if (typeItem == null)
            {
                return false;
            }

            // The value is set but the method still returns false.
            typeItem.Value = supportsOrdering ? RelationshipSortingKind.Position : RelationshipSortingKind.Name;
        }

        return false;
    }
}
