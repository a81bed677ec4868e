/*
 * Keeps a customized view type's stored property list in step with the marked state of a property
 * selection dialog, and maps stored properties back to dialog entries. The merge visits the
 * dialog's root properties first and then each path subtree depth-first. For every dialog
 * property, TryGetExistingProperty looks for a stored counterpart by path uuid plus attribute
 * uuid, entity id or calculated type name, depending on the property kind. An unmarked property
 * that has a counterpart is removed, and a marked one that lacks a counterpart is created.
 * Creation reuses or builds the customized path chain, records a dotted navigation path with
 * localization keys and a dotted uuid path, and appends the property after the highest position.
 * GetViewTypePropertyForCustomizedViewTypeProperty runs the reverse lookup with near-identical
 * matching rules.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils
{
    /// <summary>
    /// Util class to merge orm mapped selected query or data report view type properties into query or data report stket properties.
    /// </summary>
    internal static class ViewPropertyMerger
    {
        /// <summary>
        /// This method is called, when user selected some view type properties in the query stket dialog.
        /// It will merge the selection, i.e. all selected properties and their path will be added to the selection.
        /// Others will be removed.
        /// </summary>
        internal static void MergeSelectedPropertiesToViewProperties(this ChildCustomizedViewTypeViewModel customizedViewType, ViewTypePropertySelectionViewModel selectionDialog)
        {
            // The same collection reference is passed to every lookup and creation below.
            IEnumerable<CustomizedViewTypePropertyViewModel> customizedViewTypeProperties = customizedViewType.CustomizedViewTypeProperties;

            // Root-level properties have no parent path, so they are matched with a null path
            // uuid.
            foreach (var property in selectionDialog.ViewTypeProperties)
            {
                // A marked property that already exists, and an unmarked one that does not, leave
                // the collection untouched; only a change of state adds or removes an entry.
                if (TryGetExistingProperty(customizedViewTypeProperties, property, out var existingProperty))
                {
                    if (!property.IsMarked)
                        RemoveCustomizedViewTypeProperty(customizedViewType, existingProperty);
                }
                else
                {
                    if (property.IsMarked)
                        CreateCustomizedViewTypeProperty(selectionDialog, customizedViewType, customizedViewTypeProperties, property);
                }
            }

            // Each top-level path is handed to the recursive overload, which covers its whole
            // subtree.
            foreach (var path in selectionDialog.ViewTypePaths)
            {
                MergeSelectedPropertiesToViewProperties(selectionDialog, customizedViewType, customizedViewTypeProperties, path);
            }
        }

        /// <summary>
        /// Returns the customized path matching the given dialog path, reusing existing entries by
        /// PathUuid and creating missing ones with a fresh CustomizedPathUuid. The recursion first
        /// resolves the ancestors, starting at the topmost path. For a dialog chain A &gt; B, A is
        /// found or created among the view type's own paths, then B among A's child paths.
        /// </summary>
        private static CustomizedViewTypePathViewModel CreateCustomizedViewTypePath(ChildCustomizedViewTypeViewModel customizedViewType, ViewTypePathViewModel viewTypePathViewModel)
        {
            //We need to create the path in reverse order...this requires an recursion 
            CustomizedViewTypePathViewModel parent = null;

            // A parent that is not a path, such as the dialog itself, ends the recursion, so the
            // current path counts as topmost.
            if (viewTypePathViewModel.ParentViewModel is ViewTypePathViewModel)
                parent = CreateCustomizedViewTypePath(customizedViewType, (ViewTypePathViewModel)viewTypePathViewModel.ParentViewModel);

            CustomizedViewTypePathViewModel createdViewModel = null;

            // A topmost path is looked up and created at the view type level rather than under
            // another path.
            if (parent == null)
            {
                createdViewModel = customizedViewType.CustomizedViewTypePaths.FirstOrDefault(p => p.PathUuid == viewTypePathViewModel.PathUuid);

                if (createdViewModel != null)
                    return createdViewModel;

                createdViewModel = customizedViewType.CreateItemInCustomizedViewTypePaths(true);
                createdViewModel.PathUuid = viewTypePathViewModel.PathUuid;
                createdViewModel.CustomizedPathUuid = Guid.NewGuid();
            }
            else
            {
                // Lookup is scoped to the parent's children, so the same PathUuid under different
                // parents yields separate customized paths.
                createdViewModel = parent.CustomizedViewTypePaths.FirstOrDefault(p => p.PathUuid == viewTypePathViewModel.PathUuid);

                if (createdViewModel != null)
                    return createdViewModel;

                createdViewModel = parent.CreateItemInCustomizedViewTypePaths(true);
                createdViewModel.PathUuid = viewTypePathViewModel.PathUuid;
                createdViewModel.CustomizedPathUuid = Guid.NewGuid();
            }

            return createdViewModel;
        }

        private static CustomizedViewTypePropertyViewModel CreateCustomizedViewTypeProperty(ChildCustomizedViewTypeViewModel customizedViewType)
        { 
            //When this method is called, the customizedViewType contains QueryProperties for query. For ReportDataProperties for report
            return customizedViewType.CreateItemInCustomizedViewTypeProperties(true);
        }

        private static void RemoveCustomizedViewTypeProperty(ChildCustomizedViewTypeViewModel customizedViewType, CustomizedViewTypePropertyViewModel property)
        {
            //When this method is called, the customizedViewType contains QueryProperties for query. For ReportDataProperties for report
            customizedViewType.RemoveItemFromCustomizedViewTypeProperties(property);
        }

        /// <summary>
        /// Recursive counterpart for one path. It applies the same keep, remove and create rules to
        /// the properties directly under this path, then descends into each subpath.
        /// </summary>
        private static void MergeSelectedPropertiesToViewProperties
        (ViewTypePropertySelectionViewModel selectionDialog
        ,
            ChildCustomizedViewTypeViewModel customizedViewType,
            IEnumerable<CustomizedViewTypePropertyViewModel> customizedViewTypeProperties,
            ViewTypePathViewModel viewTypePathViewModel)
        {
            foreach (var property in viewTypePathViewModel.ViewTypeProperties)
            {
                if (TryGetExistingProperty(customizedViewTypeProperties, property, out var existingProperty))
                {
                    if (!property.IsMarked)
                        RemoveCustomizedViewTypeProperty(customizedViewType, existingProperty);
                }
                else
                {
                    if (property.IsMarked)
                        CreateCustomizedViewTypeProperty(selectionDialog, customizedViewType, customizedViewTypeProperties, property);
                }
            }

            foreach (var path in viewTypePathViewModel.ViewTypePaths)
            {
                MergeSelectedPropertiesToViewProperties(selectionDialog, customizedViewType, customizedViewTypeProperties, path);
            }
        }

        /// <summary>
        /// Creates a stored property for a dialog property, fills its naming, localization,
        /// attribute and path fields, and returns it. The merge calls it only for marked properties
        /// without a counterpart.
        /// </summary>
        internal static CustomizedViewTypePropertyViewModel CreateCustomizedViewTypeProperty(
                ViewTypePropertySelectionViewModel selectionDialog,
                ChildCustomizedViewTypeViewModel customizedViewType,
                IEnumerable<CustomizedViewTypePropertyViewModel> customizedViewTypeProperties,
                ViewTypePropertyViewModel property)
        {
            // The new entry goes after the highest existing position, or gets 1 when the
            // collection is empty. For example, positions 1, 2 and 5 give 6.
            long lastPosition = customizedViewTypeProperties.Any() ? customizedViewTypeProperties.Max(p => p.Position) + 1 : 1;
            List<LocalizationKeyInfo> navigationPathLocalizationKeys = new List<LocalizationKeyInfo>();
            CustomizedViewTypePathViewModel parent = null;
            string navigationPath;
            string particular_uuid = string.Empty;
            // A property under a path needs its customized path chain, a navigation path through
            // its ancestors and the uuid path of those ancestors.
            if (property.ParentViewModel is ViewTypePathViewModel)
            {
                parent = CreateCustomizedViewTypePath(customizedViewType,
                                                      (ViewTypePathViewModel)property.ParentViewModel);

                navigationPath = GetNavigationPath((ViewTypePathViewModel)property.ParentViewModel,
                                                   navigationPathLocalizationKeys);
                particular_uuid = GetViewTypeUUidPath((ViewTypePathViewModel)property.ParentViewModel);
            }
            else
            {
                // A root property gets a single localization key for the dialog's context element,
                // and its navigation path is just that element's semantic name.
                navigationPathLocalizationKeys.Add(new LocalizationKeyInfo(selectionDialog.LocalizationKey, selectionDialog.ContextElementSemanticName));

                navigationPath = selectionDialog.ContextElementSemanticName;
            }
            CustomizedViewTypePropertyViewModel createdProperty = CreateCustomizedViewTypeProperty(customizedViewType);

            createdProperty.LocalizationKey = property.LocalizationKey;
            // Table key properties take their localized name as Name; all other properties take
            // the plain property name.
            createdProperty.Name = property.IsTableKeyProperty ? property.LocalizedName : property.PropertyName;
            createdProperty.NavigationLocalizationKeys = navigationPathLocalizationKeys;
            createdProperty.LocalizeProperties();
            createdProperty.CalculatedPropertyFullTypeName = property.CalculatedPropertyFullTypeName;
            createdProperty.DisplayName = property.LocalizedName;
            createdProperty.AttributeUuid = property.AttributeUuid;
            createdProperty.AttributeKind = property.PropertyKind;
            // Every creation gets a new customized attribute uuid, even for a property that was
            // removed and is now added again.
            createdProperty.CustomizedAttributeUuid = Guid.NewGuid();

            // Only properties under a path get path link fields; lookups treat root-level
            // properties as having a null ViewTypePathUuid.
            if (parent != null)
            {
                // The parent may have just been created by CreateCustomizedViewTypePath in this
                // same call.
                createdProperty.CustomizedViewTypePathId = parent.EntityId;
                createdProperty.CustomizedViewTypePathUuid = parent.CustomizedPathUuid;
                createdProperty.ViewTypePathUuid = parent.PathUuid;
                createdProperty.ViewTypeUuidPath = particular_uuid;
            }

            createdProperty.Position = lastPosition;
            createdProperty.NavigationPath = navigationPath;

            // Stereotype status entries store the dialog property's entity id, which is the value
            // both lookups compare with EqualsIgnoreVersion.
            if (property.PropertyKind == ViewAttributeKind.StereotypeAssociationStatus)
            {
                createdProperty.StereoTypePropertyTypeId = property.EntityId;
            }

            createdProperty.InitDateTimeFormat(property, false, true);

            return createdProperty;
        }

        /// <summary>
        /// Returns the dotted navigation path from the dialog's context element down to this path,
        /// and inserts the matching localization keys at the front so the list ends up ordered
        /// root-first. For context Order and paths Customer &gt; Address, the call on Address
        /// inserts Address, then the call on Customer inserts Customer, then Order is inserted. The
        /// result is "Order.Customer.Address" with keys [Order, Customer, Address].
        /// </summary>
        private static string GetNavigationPath(ViewTypePathViewModel viewTypePath, IList<LocalizationKeyInfo> navigationPathLocalizationKeys)
        {
            navigationPathLocalizationKeys.Insert(0, new LocalizationKeyInfo(viewTypePath.LocalizationKey, viewTypePath.NavigationProperty));

            string navigationPath = viewTypePath.NavigationProperty;

            //stop at the root path (which always has a viewTypePropertySelection as parent).
            if (viewTypePath.ParentViewModel is ViewTypePropertySelectionViewModel)
            {
                ViewTypePropertySelectionViewModel rdpSelectionDialog = (ViewTypePropertySelectionViewModel)viewTypePath.ParentViewModel;

                navigationPathLocalizationKeys.Insert(0, new LocalizationKeyInfo(rdpSelectionDialog.LocalizationKey, rdpSelectionDialog.ContextElementSemanticName));
                navigationPath = string.Format("{0}.{1}", rdpSelectionDialog.ContextElementSemanticName, navigationPath);
            }
            else if (viewTypePath.ParentViewModel is ViewTypePathViewModel)
            {
                ViewTypePathViewModel parentViewTypePath = (ViewTypePathViewModel)viewTypePath.ParentViewModel;

                navigationPath = string.Format("{0}.{1}",
                    GetNavigationPath(parentViewTypePath, navigationPathLocalizationKeys),
                    navigationPath);
            }


            return navigationPath;
        }

        /// <summary>
        /// Builds the dotted chain of PathUuids from the topmost path down to this one, for example
        /// "A.B" for path B under A. Unlike the navigation path, it stops at the first parent that
        /// is not a path and does not include the dialog.
        /// </summary>
        private static string GetViewTypeUUidPath(ViewTypePathViewModel viewTypePath)
        {
            string navigationPath = viewTypePath.PathUuid.ToString();

            if (viewTypePath.ParentViewModel is ViewTypePathViewModel)
            {
                ViewTypePathViewModel parentViewTypePath = (ViewTypePathViewModel)viewTypePath.ParentViewModel;

                navigationPath = string.Format("{0}.{1}",
                                               GetViewTypeUUidPath(parentViewTypePath),
                                               navigationPath);
            }
            return navigationPath;
        }

        /// <summary>
        /// Finds the stored property that corresponds to a dialog property. Both must sit under the
        /// same path uuid, which is null for root properties, and must match on a kind-specific
        /// key. It returns true and the match, or false and null.
        /// </summary>
        private static bool TryGetExistingProperty(IEnumerable<CustomizedViewTypePropertyViewModel> customizedViewTypeProperties, ViewTypePropertyViewModel property, out CustomizedViewTypePropertyViewModel existingProperty)
        {
            Guid? viewTypePathUuid = null;
            existingProperty = null;

            if (property.ParentViewModel is ViewTypePathViewModel)
                viewTypePathUuid = ((ViewTypePathViewModel)property.ParentViewModel).PathUuid;

            // Plain properties, tables and layouts match on attribute uuid.
            if (property.PropertyKind == ViewAttributeKind.Property || property.PropertyKind == ViewAttributeKind.Table || property.PropertyKind == ViewAttributeKind.Layout)
            {
                existingProperty = customizedViewTypeProperties.FirstOrDefault(p =>
                    p.ViewTypePathUuid == viewTypePathUuid
                    && p.AttributeUuid == property.AttributeUuid);
            }
            else if (property.PropertyKind == ViewAttributeKind.StereotypeAssociationStatus)
            {
                // Stereotype status entries match on entity id, ignoring version.
                existingProperty = customizedViewTypeProperties.FirstOrDefault(p =>
                    p.ViewTypePathUuid == viewTypePathUuid
                    && property.EntityId.EqualsIgnoreVersion(p.StereoTypePropertyTypeId));
            }
            else if (property.PropertyKind == ViewAttributeKind.CALCULATED_PROPERTY)
            {
                // Calculated properties match on full type name, and a stored entry with a blank
                // name never matches, so two blank names do not pair.
                existingProperty = customizedViewTypeProperties.FirstOrDefault(p =>
                    p.ViewTypePathUuid == viewTypePathUuid
                    && !string.IsNullOrWhiteSpace(p.CalculatedPropertyFullTypeName)
                    && property.CalculatedPropertyFullTypeName == p.CalculatedPropertyFullTypeName);
            }
            else
            {
                // Any other kind never finds a counterpart.
                existingProperty = null;
            }

            return (existingProperty != null);
        }

        /// <summary>
        /// Pairs the viewTypeProperty in the passed selectionDialog with the passed customizedViewTypeProperty.
        /// </summary>
        /// <param name="contextProperty"></param>
        /// <param name="selectionDialog"></param>
        internal static ViewTypePropertyViewModel GetViewTypePropertyForCustomizedViewTypeProperty(this CustomizedViewTypePropertyViewModel contextProperty, ViewTypePropertySelectionViewModel selectionDialog)
        {
            if (selectionDialog == null) return null;

            if (contextProperty.AttributeKind != ViewAttributeKind.Property
                && contextProperty.AttributeKind != ViewAttributeKind.StereotypeAssociationStatus
                && contextProperty.AttributeKind != ViewAttributeKind.Table
                && contextProperty.AttributeKind != ViewAttributeKind.CALCULATED_PROPERTY)
                return null;

            foreach (var property in selectionDialog.ViewTypeProperties)
            {
                if (contextProperty.IsMatchedProperty(property, null))
                    return property;
            }

            foreach (var path in selectionDialog.ViewTypePaths)
            {
                ViewTypePropertyViewModel match = contextProperty.GetViewTypePropertyForCustomizedViewTypeProperty(path);

                if (match != null)
                    return match;
            }

            return null;
        }

        /// <summary>
        /// Properties directly under this path are compared using this path's uuid; subpaths are
        /// searched afterwards in order.
        /// </summary>
        internal static ViewTypePropertyViewModel GetViewTypePropertyForCustomizedViewTypeProperty(this CustomizedViewTypePropertyViewModel contextProperty, ViewTypePathViewModel viewTypePath)
        {
            foreach (var property in viewTypePath.ViewTypeProperties)
            {
                if (contextProperty.IsMatchedProperty(property, viewTypePath.PathUuid))
                    return property;
            }

            foreach (var path in viewTypePath.ViewTypePaths)
            {
                ViewTypePropertyViewModel match = contextProperty.GetViewTypePropertyForCustomizedViewTypeProperty(path);

                if (match != null)
                    return match;
            }

            return null;
        }

        /// <summary>
        /// Layout is not handled here, so it falls to the default and never matches, even though
        /// TryGetExistingProperty does match it.
        /// </summary>
        private static bool IsMatchedProperty(this CustomizedViewTypePropertyViewModel customizedProperty, ViewTypePropertyViewModel property, Guid? viewTypePathUuid)
        {
            switch (property.PropertyKind)
            {
                case ViewAttributeKind.Property:
                case ViewAttributeKind.Table:
                    return customizedProperty.ViewTypePathUuid == viewTypePathUuid &&
                        customizedProperty.AttributeUuid == property.AttributeUuid;

                case ViewAttributeKind.StereotypeAssociationStatus:
                    return customizedProperty.ViewTypePathUuid == viewTypePathUuid &&
                           property.EntityId.EqualsIgnoreVersion(customizedProperty.StereoTypePropertyTypeId);

                case ViewAttributeKind.CALCULATED_PROPERTY:
                    return (customizedProperty.ViewTypePathUuid == viewTypePathUuid) &&
                           !string.IsNullOrWhiteSpace(customizedProperty.CalculatedPropertyFullTypeName) &&
                           property.CalculatedPropertyFullTypeName == customizedProperty.CalculatedPropertyFullTypeName;

                default:
                    return false;
            }
        }
    }
}
