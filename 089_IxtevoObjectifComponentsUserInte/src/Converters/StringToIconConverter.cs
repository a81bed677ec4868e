using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters
{
    /// <summary>
    /// Maps a '|'-separated key hierarchy plus an icon-kind parameter to an application resource.
    /// Keys are tried in order, with "Unknown" plus the kind as the last resort.
    /// </summary>
    public class StringToIconConverter : IValueConverter
    {
        /// <summary>
        /// Shared by all instances and threads. Only found resources are cached, so misses are
        /// looked up again each time. Entries are never removed.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> InternalIconCache = new ConcurrentDictionary<string, object>();

        public static StringToIconConverter Instance = new StringToIconConverter();
        /// <summary>
        /// Resolved once when the type initialises. If the resource is absent at that point, the
        /// field stays null for the rest of the process.
        /// </summary>
        public static readonly DataTemplate DefaultTreeViewIconDataTemplate = Application.Current.TryFindResource("DefaultTreeViewIcon") as DataTemplate;
        public static readonly DataTemplate DefaultInstanceTreeViewIconDataTemplate = Application.Current.TryFindResource("DefaultInstanceTreeViewIcon") as DataTemplate;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;

            string parameterAsString = (string)parameter;

            if (!(value is string))
                value = value.ToString();

            List<string> resourceKeyHierarchy = new List<string>(((string)value).Split(new[] { '|' }));

            // For "TemplateTreeViewIcon" only the last key decides. File products, command and
            // pattern group items and production stereotypes use the "TreeViewIcon" kind.
            // Query-like types get the instance template. Anything else gets the default template
            // inside a project or workspace organization context, and "TreeViewIcon" otherwise.
            if (parameterAsString == "TemplateTreeViewIcon")
            {
                string currentName = resourceKeyHierarchy.Last();
                if (currentName.Contains("FileProduct") || currentName.Contains("ViewGroupCommandItem") || currentName.Contains("ViewGroupPatternItem") || IsProductionStereoType(currentName))
                {
                    parameterAsString = "TreeViewIcon";
                }
                else if (currentName.Equals("QueryInstance") || currentName.Contains("ViewGroupLinkItem") || currentName.Equals("HierarchicalQuery") || currentName.Equals("CustomizedViewType"))
                {
                    return DefaultInstanceTreeViewIconDataTemplate;
                }
                else if (DefaultTreeViewIconDataTemplate != null && HasActiveStereoTypeCache())
                {
                    return DefaultTreeViewIconDataTemplate;
                }
                else
                {
                    parameterAsString = "TreeViewIcon";
                }
            }

            if (parameterAsString == "VectorTreeViewIcon")
                parameterAsString = "TreeViewIcon";

            if (parameterAsString == "CreateIcon")
            {
                // Prefixes every key, e.g. "Folder|Item" tries "CreateFolderIcon" then
                // "CreateItemIcon".
                resourceKeyHierarchy = resourceKeyHierarchy.Select(rk => "Create" + rk).ToList();
                parameterAsString = "Icon";
            }

            // instances of chart need to show the default chart icon by default and not their stereotype icon
            if (((string)value).Contains("ChartInstance"))
            {
                // With one key, "ChartInstance" is appended after it. Otherwise it goes second,
                // e.g. "X|Y" becomes "X|ChartInstance|Y", so only the first key outranks it.
                if (resourceKeyHierarchy.Count < 2)
                {
                    resourceKeyHierarchy.Add("ChartInstance");
                }
                else
                {
                    resourceKeyHierarchy.Insert(1, "ChartInstance");
                }
            }

            // True for every non-null target type, so only a null targetType skips the lookup and
            // returns null.
            if (typeof(object).IsAssignableFrom(targetType))
            {
                if (TryGetIcon(resourceKeyHierarchy, parameterAsString, out object icon))
                {
                    return icon;
                }

                // fall back to the "Unknown" version of the image
                var fallbackKey = "Unknown" + parameterAsString;
                // The fallback is cached like the other keys. If it is missing, the result is
                // null.
                if (!InternalIconCache.TryGetValue(fallbackKey, out icon))
                {
                    icon = Application.Current.TryFindResource(fallbackKey);
                    if (icon != null)
                        InternalIconCache.TryAdd(fallbackKey, icon);
                }

                if (icon != null)
                    return icon;
            }

            return null;
        }

        /// <summary>
        /// Gets the icon that can be associated with the specified resource key hierarchy and using the icon kind as a parameter.
        /// </summary>
        /// <param name="resourceKeyHierarchy">
        /// The resource key hierarchy.
        /// </param>
        /// <param name="iconKind">
        /// The icon kind (e.g.: TreeViewIcon or VectorTreeViewIcon).
        /// </param>
        /// <param name="icon">
        /// When the method returns, the icon that was associated with the resource key hierarchy if one exists; otherwise, <c>null</c>.
        /// </param>
        /// <returns><c>true</c> if icon is not <c>null</c>, otherwise <c>false</c>.</returns>
        public static bool TryGetIcon(IEnumerable<string> resourceKeyHierarchy, string iconKind, out object icon)
        {
            icon = null;

            // The first hit wins. Each key is name plus iconKind, checked in the cache before the
            // application resources. An empty hierarchy returns false with icon null.
            foreach (var key in resourceKeyHierarchy.Select(name => name + iconKind))
            {
                if (!InternalIconCache.TryGetValue(key, out icon))
                {
                    icon = Application.Current.TryFindResource(key);
                    if (icon != null)
                        InternalIconCache.TryAdd(key, icon);
                }

                if (icon != null)
                    return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Determines whether the active context is a project or a workspace organization.
        /// </summary>
        /// <returns><c>true</c> if the active context is a project or a workspace organization; otherwise, <c>false</c>.</returns>
        private static bool HasActiveStereoTypeCache()
        {
            // A null service instance or a null active context yields false.
            ViewModel viewModel = WorkspaceService.Instance?.GetActiveContext();
            return viewModel is ProjectViewModel || viewModel is WorkspaceOrganizationViewModel;
        }

        /// <summary>
        /// Determines whether the given stereo type is one of the production stereo types.
        /// </summary>
        /// <param name="stereoType">The stereo type.</param>
        /// <returns><c>true</c> if the given stereo type is one of the production stereo types; otherwise, <c>false</c>.</returns>
        private static bool IsProductionStereoType(string stereoType)
        {
            switch (stereoType)
            {
                case "Release":
                case "Update":
                case "Patch":
                case "ComponentReference":
                case "ProductionSnapshot":
                case "DevTemplateReference":
                case "SystemTemplateUpdate":
                case "DevelopmentTemplate":
                case "SystemTemplate":
                    return true;
                default:
                    return false;
            }
        }
    }
}
