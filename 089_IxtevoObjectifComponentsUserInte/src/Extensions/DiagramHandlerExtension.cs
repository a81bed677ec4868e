/*
 * Keeps an ItemsControl's ItemsSource in step with two attached values: an XML document that sorts
 * diagram handlers into groups, and a collection of handler objects. Each change callback rebuilds
 * the list only once both values are set, so they can be assigned in either order. The rebuild
 * first builds a new XML document. For each handler it copies in the matching configuration entry,
 * then sorts by Weight. It then walks the groups and handler entries of that sorted document and
 * yields the handler objects whose runtime type names match. It filters them through the
 * DiagramViewModel access check when the DataContext is a DiagramViewModel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.XPath;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiConfiguration;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public class DiagramHandlerExtension : DependencyObject
    {
        /// <summary>
        /// Holds the XML configuration. A change only rebuilds the items if the handler source has
        /// already been set.
        /// </summary>
        public static readonly DependencyProperty DiagramHandlerConfigurationProperty =
            DependencyProperty.RegisterAttached("DiagramHandlerConfiguration", typeof(XmlDocument),
                                                typeof(DiagramHandlerExtension),
                                                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None,
                                                                              OnDiagramHandlerConfigurationChanged));

        /// <summary>
        /// Holds the handler objects. BuildItemsSource casts this value to
        /// IEnumerable&lt;object&gt;, so the collection must implement that interface.
        /// </summary>
        public static readonly DependencyProperty DiagramHandlerSourceProperty =
            DependencyProperty.RegisterAttached("DiagramHandlerSource", typeof(IEnumerable),
                                                typeof(DiagramHandlerExtension),
                                                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None,
                                                                              OnDiagramHandlerSourceChanged));

        public static XmlDocument GetDiagramHandlerConfiguration(DependencyObject obj)
        {
            return (XmlDocument)obj.GetValue(DiagramHandlerConfigurationProperty);
        }

        public static void SetDiagramHandlerConfiguration(DependencyObject obj, XmlDocument value)
        {
            obj.SetValue(DiagramHandlerConfigurationProperty, value);
        }

        public static IEnumerable GetDiagramHandlerSource(DependencyObject obj)
        {
            return (IEnumerable)obj.GetValue(DiagramHandlerSourceProperty);
        }

        public static void SetDiagramHandlerSource(DependencyObject obj, IEnumerable value)
        {
            obj.SetValue(DiagramHandlerSourceProperty, value);
        }

        /// <summary>
        /// Setting the value to null skips the rebuild and leaves the current ItemsSource as it
        /// was.
        /// </summary>
        private static void OnDiagramHandlerConfigurationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ItemsControl))
            {
                // !!! Currently target of attachment must be the items control itself.
                return;
            }

            // Whichever of the two attached values is set last triggers the build.
            if (e.NewValue != null && GetDiagramHandlerSource(d) != null)
            {
                CreateSortedDiagramHandlerItemsSource(d);
            }
        }

        private static void OnDiagramHandlerSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ItemsControl))
            {
                // !!! Currently target of attachment must be the items control itself.
                return;
            }

            if (e.NewValue != null && GetDiagramHandlerConfiguration(d) != null)
            {
                CreateSortedDiagramHandlerItemsSource(d);
            }
        }

        /// <summary>
        /// The full name of the DataContext's runtime type is the diagram type matched against
        /// ContextType. If the DataContext is not a DiagramViewModel, diagramViewModel is null and
        /// no access filtering takes place.
        /// </summary>
        private static void CreateSortedDiagramHandlerItemsSource(DependencyObject d)
        {
            var itemsControl = d as ItemsControl;
            if (itemsControl == null)
            {
                return;
            }

            var diagramHandlers = GetDiagramHandlerSource(d);
            var diagramHandlerConfiguration = GetDiagramHandlerConfiguration(d);
            var diagramType = itemsControl.DataContext.GetType().FullName;
            var diagramViewModel = itemsControl.DataContext as DiagramViewModel;

            var sortedDiagramHandlerConfiguration = CreateSortedXmlConfiguration(diagramHandlerConfiguration, diagramHandlers, diagramType);
            var result = BuildItemsSource(diagramViewModel, itemsControl, (IEnumerable<object>)diagramHandlers, sortedDiagramHandlerConfiguration);
            // BuildItemsSource is an iterator, so the XPath walk and filtering run only when the
            // ItemsControl enumerates the result, and again on each new enumeration.
            itemsControl.ItemsSource = result;
        }

        private static IEnumerable BuildItemsSource(DiagramViewModel diagramViewModel, ItemsControl itemsControl, IEnumerable<object> diagramHandlers, IXPathNavigable sortedXmlConfiguration)
        {
            // If no navigator is available, the sequence is empty and the control shows no items.
            XPathNavigator navigator = sortedXmlConfiguration.CreateNavigator();

            if (navigator == null)
            {
                yield break;
            }

            // "//Group" returns groups in document order, so the items come out group by group in
            // the order the Weight sort left them.
            var groupsQuery = navigator.Compile("//Group");
            XPathNodeIterator groupNodeIterator = navigator.Select(groupsQuery);
            foreach (XPathNavigator group in groupNodeIterator)
            {
                var itemsQuery = group.Compile(".//DiagramHandler");
                XPathNodeIterator handlerNameIterator = group.Select(itemsQuery);

                foreach (XPathNavigator currentHandler in handlerNameIterator)
                {
                    if (currentHandler == null)
                    {
                        continue;
                    }

                    // Every handler object whose type full name equals the entry's Name attribute
                    // is yielded, so two instances of the same type both appear. With a view model
                    // present, each object is passed as a BaseSemanticStateMachine (null for other
                    // types) to the access check.
                    var result =
                        diagramHandlers.Where(insp => insp.GetType().FullName == currentHandler.GetAttribute("Name", "") &&
                                                      (diagramViewModel == null || diagramViewModel.HasStateMachineRequiredAccessKind(insp as BaseSemanticStateMachine)));

                    if (result.Any())
                    {
                        foreach (var res in result)
                        {
                            yield return res;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handlers with no configuration entry for this diagram type or for "*" are never copied
        /// into the result, so BuildItemsSource never yields them.
        /// </summary>
        private static XmlDocument CreateSortedXmlConfiguration(XmlNode diagramHandlerConfiguration, IEnumerable diagramHandlers,
                                                          string diagramType)
        {
            XmlNode groupsNode;
            // 1) Build extended configuration
            XmlDocument resultConfig = XmlConfigurationHelpers.PrepareResultConfigGroups(out groupsNode, "DiagramHandlerConfiguration", "DiagramHandlerGroups");

            XmlNode defaultGroupNode = resultConfig.SelectSingleNode("//Group[@Name='Default']");

            foreach (object diagramHandler in diagramHandlers)
            {
                // Search if some specified ContextType for an inspector exist (first look for diagram type then for any type)

                string diagramHandlerName = diagramHandler.GetType().FullName;
                // An exact match wins over the wildcard. For a handler of type "A.B" on diagram
                // type "X.Y", the lookup tries Name='A.B' with ContextType='X.Y' and only then
                // falls back to ContextType='*'.
                XmlNode currentDiagramHandler = diagramHandlerConfiguration.SelectSingleNode(
                    string.Format("//DiagramHandler[@Name='{0}' and @ContextType='{1}']",
                                  diagramHandlerName,
                                  diagramType))
                                                  ??
                                                  diagramHandlerConfiguration.SelectSingleNode(
                                                      string.Format("//DiagramHandler[@Name='{0}' and @ContextType='*']",
                                                                    diagramHandlerName));



                if (currentDiagramHandler != null)
                {
                    // The entry's parent in the source configuration is treated as its group.
                    // EnsureNodeExists returns, through its out parameter, the group node in the
                    // result document that the handler entry is placed under.
                    var group = currentDiagramHandler.ParentNode;
                    XmlNode currentGroupNode;
                    XmlConfigurationHelpers.EnsureNodeExists(resultConfig, groupsNode, group, "Group", "Name", out currentGroupNode);
                    // The attribute is certain to exist because both queries required it. Its
                    // value is the one that matched: either the diagram type or "*".
                    string contextType = currentDiagramHandler.Attributes["ContextType"].Value;
                    XmlConfigurationHelpers.EnsureDiagramHandlerExists(resultConfig, currentGroupNode, currentDiagramHandler, "DiagramHandler",
                        "Name", "ContextType", contextType);
                }
            }

            // Perform Sort
            XmlConfigurationHelpers.SortXml(resultConfig.DocumentElement, "Weight", XmlDataType.Number, System.Threading.Thread.CurrentThread.CurrentUICulture);

            // The returned document is sorted by numeric Weight using the current UI culture,
            // which fixes the item order.
            return resultConfig;
        }
    }
}
