/*
 * Resolves a DataTemplate for a XamGrid cell in two stages. First it maps the cell to a template
 * name by probing string resources whose keys combine DisplayType, the row data type, the property
 * name or type, and whether the row has children. Then it looks up the DataTemplate registered
 * under that name, first from the container and then from the application. Both stages are cached
 * in per-instance concurrent dictionaries, so each derived selector keeps its own caches. Any
 * exception is swallowed, and the method returns the template found so far, usually null.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Grids.Primitives;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public abstract class XamGridCellDataTemplateSelectorBase : DataTemplateSelector
    {
        /// <summary>
        /// Maps "containerContextType|rowType|propertyName|hasChildren" to the resolved template
        /// name. Null or empty results are stored too, so a failed search for the same combination
        /// is not repeated.
        /// </summary>
        protected readonly ConcurrentDictionary<string, string> CachedDataTemplatesAsString =
            new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Maps "containerContextType|templateName" to the DataTemplate. Null templates are stored
        /// as well, so a resource added later is not picked up for a key already cached.
        /// </summary>
        protected readonly ConcurrentDictionary<string, DataTemplate> CachedDataTemplates =
            new ConcurrentDictionary<string, DataTemplate>();

        /// <summary>
        /// Inserted as the second segment of every probed resource key, for example
        /// "DataTemplateByName|Display|...".
        /// </summary>
        protected abstract string DisplayType { get; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Unlike the other selectors, this one reads the grid Cell from the item. Other items
            // get null.
            var cell = item as Infragistics.Controls.Grids.Cell;
            if (cell == null)
            {
                return null;
            }

            DataTemplate template = null;
            string templateName = string.Empty;

            try
            {
                // A null DataContext or a container that is not a FrameworkElement throws here.
                // The catch below turns that into a null result.
                Type containerDataContextType = ((FrameworkElement)container).DataContext.GetType();
                string propertyName = string.Empty;
                // A bracketed key is unwrapped: "[Costs]" becomes "Costs". A key that is only "["
                // fails the length check and falls to Split, which gives an empty string.
                if (cell.Column.Key.StartsWith("[") && cell.Column.Key.Length >= 2)
                {
                    propertyName = cell.Column.Key.Substring(1, cell.Column.Key.Length - 2);
                }
                else
                {
                    // Keeps the text before the first '[', for example "Values[3]" becomes
                    // "Values". Keys without '[' are used whole.
                    propertyName = cell.Column.Key.Split('[')[0];
                }
                // A '|' at index 2 or later makes the text after the last '|' the property name.
                // For "A|B|Cost", LastIndexOf gives 3 and Substring(4, 4) gives "Cost". For "A|X"
                // the index is 1, so the name stays "A|X".
                int lastIndexOfKeyLink = cell.Column.Key.LastIndexOf("|");
                if (lastIndexOfKeyLink > 1)
                {
                    int lengthAfterKeyLink = cell.Column.Key.Length - (lastIndexOfKeyLink + 1);
                    propertyName = cell.Column.Key.Substring(lastIndexOfKeyLink + 1, lengthAfterKeyLink);
                }
                
                object data = cell.Row.Data;
                // With no row data the name search is skipped, templateName stays empty and null
                // is returned.
                if (data != null)
                {
                    Type dataContextType = data.GetType();
                    // Rows that are not ExpandableRowBase make this cast throw, which ends in the
                    // catch with a null result.
                    bool hasChildren = ((ExpandableRowBase)cell.Row).HasChildren;

                    // For example, "Ns.GridVm|Ns.TaskRow|Costs|True".
                    var key = string.Format("{0}|{1}|{2}|{3}", containerDataContextType.FullName, dataContextType.FullName, propertyName, hasChildren);
                    if (!CachedDataTemplatesAsString.TryGetValue(key, out templateName))
                    {
                        string templateNameNoTypes;

                        // Name-based probes come first. The resources found are expected to be
                        // strings naming a template; the as cast yields null for any other
                        // resource type.
                        if (hasChildren)
                        {
                            templateNameNoTypes = string.Format("DataTemplateByNameWithChildren|{0}|{1}|{2}", DisplayType, dataContextType.FullName, propertyName);
                            templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                        }

                        // Also runs when the row has children but no "WithChildren" entry exists,
                        // so parent rows fall back to the plain name entry.
                        if (!hasChildren || string.IsNullOrEmpty(templateName))
                        {
                            templateNameNoTypes = string.Format("DataTemplateByName|{0}|{1}|{2}", DisplayType, dataContextType.FullName, propertyName);
                            templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                        }

                        if (string.IsNullOrEmpty(templateName))
                        {
                            // Reflection uses the raw column key, not propertyName. Only keys that
                            // are plain public property names of the row type yield a type; for
                            // others propertyInfo is null and every type-based probe below is
                            // skipped.
                            PropertyInfo propertyInfo = dataContextType.GetProperty(cell.Column.Key);
                            

                            Type propertyPropertyType = propertyInfo == null ? null : propertyInfo.PropertyType;
                            if (propertyPropertyType != null && propertyPropertyType.IsGenericType && propertyPropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                            {
                                // Nullable types use their underlying type, so an int? property
                                // probes with "Int32".
                                propertyPropertyType = Nullable.GetUnderlyingType(propertyPropertyType);
                            }
                            if (propertyPropertyType != null && propertyPropertyType.BaseType != null && propertyPropertyType.BaseType == typeof(Enum))
                            {
                                // Every enum type collapses to Enum, so all enum properties share
                                // keys ending in "|Enum".
                                propertyPropertyType = typeof(Enum);
                            }

                            // Probes from here on narrow less and less: type with the row type,
                            // then name without the row type, then type without the row type, and
                            // finally type-only keys in the application resources.
                            if (string.IsNullOrEmpty(templateName) && propertyPropertyType != null && hasChildren)
                            {
                                templateNameNoTypes = string.Format("DataTemplateByTypeWithChildren|{0}|{1}|{2}", DisplayType, dataContextType.FullName, propertyPropertyType.Name);
                                templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                            }

                            if (string.IsNullOrEmpty(templateName) && propertyPropertyType != null)
                            {
                                templateNameNoTypes = string.Format("DataTemplateByType|{0}|{1}|{2}", DisplayType, dataContextType.FullName, propertyPropertyType.Name);
                                templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                            }

                            if (string.IsNullOrEmpty(templateName) && hasChildren)
                            {
                                // Drops the row data type, so one resource can serve a property
                                // name across all row types.
                                templateNameNoTypes = string.Format("DataTemplateByNameWithChildren|{0}|{1}", DisplayType, propertyName);
                                templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                            }

                            if (string.IsNullOrEmpty(templateName))
                            {
                                templateNameNoTypes = string.Format("DataTemplateByName|{0}|{1}", DisplayType, propertyName);
                                templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                            }
                            
                            if (string.IsNullOrEmpty(templateName) && propertyPropertyType != null && hasChildren)
                            {
                                templateNameNoTypes = string.Format("DataTemplateByTypeWithChildren|{0}|{1}", DisplayType, propertyPropertyType.Name);
                                templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                            }

                            if (string.IsNullOrEmpty(templateName) && propertyPropertyType != null)
                            {
                                templateNameNoTypes = string.Format("DataTemplateByType|{0}|{1}", DisplayType, propertyPropertyType.Name);
                                templateName = ((FrameworkElement)container).TryFindResource(templateNameNoTypes) as string;
                            }

                            if (string.IsNullOrEmpty(templateName) && propertyPropertyType != null && hasChildren)
                            {
                                // The last two probes search only the application resources, under
                                // a "XamGridDataTemplate" prefix.
                                templateNameNoTypes = string.Format("XamGridDataTemplateByTypeWithChildren|{0}|{1}", DisplayType, propertyPropertyType.Name);
                                templateName = Application.Current.TryFindResource(templateNameNoTypes) as string;
                            }

                            if (string.IsNullOrEmpty(templateName) && propertyPropertyType != null)
                            {
                                templateNameNoTypes = string.Format("XamGridDataTemplateByType|{0}|{1}", DisplayType, propertyPropertyType.Name);
                                templateName = Application.Current.TryFindResource(templateNameNoTypes) as string;
                            }
                        }

                        // Stored even when empty or null, which records a miss for this
                        // combination.
                        CachedDataTemplatesAsString.TryAdd(key, templateName);
                    }

                }

                if (!string.IsNullOrEmpty(templateName))
                {
                    // Including the container's data context type means the same template name is
                    // looked up separately for each container context type.
                    var key = string.Format("{0}|{1}", containerDataContextType.FullName, templateName);
                    if (!CachedDataTemplates.TryGetValue(key, out template))
                    {
                       // TryGetValue sets template to null on a miss, so this lookup always runs
                       // at this point.
                       if (template == null)
                        {
                            template = ((FrameworkElement) container).TryFindResource(templateName) as DataTemplate;
                        }
                        
                        if (template == null)
                        {
                            // Falls back to application resources when the container's resource
                            // chain has no DataTemplate under this name.
                            template = Application.Current.TryFindResource(templateName) as DataTemplate;
                        }

                        // A null template is cached too, so later cells with the same key get null
                        // without searching again.
                        CachedDataTemplates.TryAdd(key, template);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Null when no name or template was found, or when an exception was swallowed before
            // the template was assigned.
            return template;
        }
    }
}
