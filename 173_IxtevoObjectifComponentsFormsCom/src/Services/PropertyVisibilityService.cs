/*
 * Makes the Sorting property of a control visible when the properties pane also holds a query
 * instance used for selection. SetPropertyVisibilities walks every property item returned by the
 * presenter. HandleReferencesSorting narrows these down to the plain, non-collection Sorting enum
 * item and looks up that query instance across the whole pane of the designer window.
 */
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;

/// <summary>
///  This service sets the visibility of some properties depending on the context of the form control in the designer.
/// </summary>
public static class PropertyVisibilityService
{
    public static void SetPropertyVisibilities(FormDesignerPropertiesPresenterViewModel presenter)
    {
        if (presenter == null)
        {
            return;
        }

        // A null presenter or an empty item list ends the call without any change.
        var propertyItems = presenter.GetAllChildren(true).OfType<FormDesignerPropertiesItemViewModel>();

        if (propertyItems == null || !propertyItems.Any())
        {
            return;
        }

        foreach (var propertyItem in propertyItems)
        {
            // Per-item results are ignored, and items that do not match are left untouched.
            HandleReferencesSorting(propertyItem, presenter);
        }
    }

    private static bool HandleReferencesSorting(
    FormDesignerPropertiesItemViewModel propertyItem,
    FormDesignerPropertiesPresenterViewModel presenter)
    {
        // limit to the desired property
        if (propertyItem.ShortTechnicalName != "Sorting" ||
            propertyItem.EnumType != typeof(RelationshipSortingKind) ||
            propertyItem.IsCollectionPropertyItem ||
            propertyItem.RelationshipProperty != RelationshipPropertyKind.None ||
            propertyItem.ElementReference != ElementReferenceKind.None ||
            !propertyItem.AvailableInContext)
        {
            return false;
        }

        // need the window model
        if (propertyItem.TopMostViewModel is not FormDesignerWindowModel formDesignerWindowModel)
        {
            return false;
        }

        // locate the related QueryInstance item
        var queryInstanceItem = formDesignerWindowModel.PropertiesPane.TryFindPropertyItem(item =>
            item.ShortTechnicalName == "QueryInstance" &&
            item.ElementReference == ElementReferenceKind.QueryInstance &&
            item.AvailableInContext &&
            item.QueryUsage == FormReferenceKind.Selection);

        // Without a selection-usage query instance, the Sorting item keeps its current visibility.
        // This service only ever sets IsVisible to true, never false.
        if (queryInstanceItem == null)
        {
            return false;
        }

        // show the sorting property
        propertyItem.IsVisible = true;

        return true;
    }

}
