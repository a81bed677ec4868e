/*
 * Decides whether a stereotype icon element is visible. The first binding value is read as a tree
 * item, a cached stereotype, or a stereotype hierarchy string; the remaining values act as bool
 * flags that must all be true for Visible on the stereotype paths. TryGetTopIcon walks a
 * '|'-separated hierarchy from first to last entry, looking up "<name><iconKind>" resources
 * through a static cache shared by every caller. Convert returns Visible on that path only when
 * TryGetTopIcon reports false.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using WorkspaceComponent.WorkspaceViewModels;
    using WorkspaceComponent.WorkspaceViewModels.Helpers;

    /// <summary>
    /// Converter to find best fitting stereotype hierarchy icon of stereotype.
    /// </summary>
    public class TopStereotypeHierarchyIconToVisibilityConverter : IMultiValueConverter
    {
        private static readonly ConcurrentDictionary<string, object> InternalIconCache =
            new ConcurrentDictionary<string, object>();

        public static TopStereotypeHierarchyIconToVisibilityConverter Instance = new TopStereotypeHierarchyIconToVisibilityConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An empty values array returns the bool false, not a Visibility value.
            if (values.Length == 0)
            {
                return false;
            }
            
            // A tree item with a non-empty Icon is shown regardless of the other flags.
            if (values[0] is ITreeViewModel treeViewModelItem && treeViewModelItem.Icon?.Length > 0)
            {
                return Visibility.Visible;
            }
            
            CachedStereoTypeViewModel stereoTypeDto = null;
            if (values[0] is CachedStereoTypeViewModel)
            {
                stereoTypeDto = values[0] as CachedStereoTypeViewModel;
            }
            else if (values[0] is string)
            {
                stereoTypeDto = StereoTypeCacheHelper.GetCachedStereoType(values[0] as string);
            }

            if (stereoTypeDto == null)
            {
                return Visibility.Collapsed;
            }

            if (stereoTypeDto.Icon != null && stereoTypeDto.Icon.Length > 0)
            {
                // The != here compares references, so only the first entry itself is excluded.
                // With a single value, All over an empty sequence is true, which gives Visible.
                return values.Where(value => value != values[0])
                    .All(value => value is bool && (bool)value)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            // A non-string parameter makes this cast throw. Null or empty falls back to
            // "TreeViewIcon", so the hierarchy "A|B" is tried as "ATreeViewIcon" and then
            // "BTreeViewIcon".
            string keyPart = (string)parameter;
            keyPart = string.IsNullOrEmpty(keyPart) ? "TreeViewIcon" : keyPart;
            if (!TryGetTopIcon(
                    new List<string>(stereoTypeDto.StereoTypeHierarchy.Split('|')),
                    keyPart,
                    out object _) &&
                values.Where(value => value != values[0])
                .All(value => value is bool && (bool)value))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// Out of the resource key hierarchy, it is the most special most (top most) resource key which can be found in the applications' resources dictionary.
        /// </summary>
        /// <param name="resourceKeyHierarchy">Sorted hierarchy of resource keys with falling priority.</param>
        /// <param name="iconKind">The enumeration key describing the icon type, e.g. "TreeViewIcon".</param>
        /// <param name="icon">The found resource which fits excat the description of the resource keys.</param>
        public static bool TryGetTopIcon(IEnumerable<string> resourceKeyHierarchy, string iconKind, out object icon)
        {
            icon = null;
            foreach (string name in resourceKeyHierarchy.Select(name => name))
            {
                string cachedKey = name + iconKind;
                CachedStereoTypeViewModel stereoType = StereoTypeCacheHelper.GetCachedStereoType(name);

                // Only resources that were found are cached. A miss is looked up in the
                // application resources again on every call.
                if (!InternalIconCache.TryGetValue(cachedKey, out icon))
                {
                    icon = Application.Current.TryFindResource(cachedKey);
                    if (icon != null)
                    {
                        InternalIconCache.TryAdd(cachedKey, icon);
                    }
                }

                if (icon != null)
                {
                    // The first name with a resource ends the search, and later entries are not
                    // tried. The result is true only if that name's cached stereotype is unknown
                    // or has no icon bytes.
                    return stereoType == null || stereoType.Icon == null || stereoType.Icon.Length == 0;
                }
            }

            // Reached when no name yields a resource, which includes an empty hierarchy.
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
