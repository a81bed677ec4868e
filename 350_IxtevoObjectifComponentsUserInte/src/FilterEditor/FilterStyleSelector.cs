using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
  /// <summary>
  /// Selects the style for the target of the selected node by analyzing the node's Xml structure
  /// </summary>
  public class FilterStyleSelector : StyleSelector
  {
    /// <summary>
    /// Select the style for the target of the selected node by analyzing the node's Xml structure
    /// </summary>
    /// <param name="item">The item for whose target a style should be selected</param>
    /// <param name="container">The element the style is applied to</param>
    /// <returns>The selected style</returns>
    public override Style SelectStyle(object item, DependencyObject container)
    {
      // Only XmlElement items get filter styles; every other item falls back to the base selector.
      XmlElement element = item as XmlElement;
      if (element != null)
      {
        FrameworkElement targetControl = container as FrameworkElement;
        // Any element that is neither a combined condition nor an operator, including every
        // concrete condition kind, uses the simple condition style.
        switch (element.Name)
        {
          case "CombinedCondition":
            // FindResource throws if the key is not found from the container, so the style
            // resources must be reachable from there.
            return targetControl.FindResource(Styles.CombinedConditionStyle) as Style;
          case "CombinationOperator":
            return targetControl.FindResource(Styles.OperatorStyle) as Style;
          default:
            return targetControl.FindResource(Styles.SimpleConditionStyle) as Style;
        }
      }
      return base.SelectStyle(item, container);
    }
  }
}
