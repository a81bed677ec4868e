using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Converters
{
    /// <summary>
    /// Picks the template of the node control a node view model implies, by key from the view's resources:
    /// a port (IsPortNode) is a fixed-size node ("FixedSizeNodeTemplate"), a node whose view model keeps its
    /// own IsExpanded collapses ("CollapsibleNodeTemplate"), any other is a plain node ("NodeTemplate").
    /// </summary>
    public class NodeTemplateSelector : DataTemplateSelector
    {
        public static readonly NodeTemplateSelector Instance = new NodeTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is GraphNodeViewModel node) || !(container is FrameworkElement element))
            {
                return null;
            }

            var key = node.IsPortNode ? "FixedSizeNodeTemplate"
                : node.GetType().GetProperty(nameof(GraphNodeViewModel.IsExpanded)).DeclaringType != typeof(GraphNodeViewModel) ? "CollapsibleNodeTemplate"
                : "NodeTemplate";
            return element.TryFindResource(key) as DataTemplate;
        }
    }
}
