/*
 * Searches the WPF visual tree in the same ways LogicalHelper searches the logical one, climbing
 * with VisualTreeHelper.GetParent and descending by child index. The ancestor searches turn any
 * exception from the walk into null, and null input gives null throughout.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
  public static class VisualHelper
  {
    /// <summary>
    /// This method is an alternative to WPF's
    /// <see cref="VisualTreeHelper.GetParent"/> method, which also supports content elements.
    /// </summary>
    public static AncestorType FindAncestor<AncestorType, AbortAtAncestorType>(DependencyObject startElement)
      where AncestorType : class
      where AbortAtAncestorType : class
    {
      if (startElement == null)
        return null;

      try
      {
        DependencyObject parent = startElement;
        while (parent != null)
        {
          // As in LogicalHelper, the start element is tested only against the abort type, and a
          // parent that is of both types is returned before the abort test sees it.
          if (parent is AbortAtAncestorType)
            break;

          parent = VisualTreeHelper.GetParent(parent);

          if (parent is AncestorType)
            return (parent as AncestorType);
        }
        return null;
      }
      catch (System.Exception)
      {
        return null;
      }
    }

    public static AncestorType FindAncestor<AncestorType>(DependencyObject startElement) where AncestorType : class
    {
      return FindAncestor<AncestorType, Window>(startElement);
    }

    public static AncestorType FindAncestorWithPropertyValue<AncestorType>(DependencyProperty property, object value, DependencyObject startElement) where AncestorType : DependencyObject
    {
      try
      {
        for (DependencyObject parent = startElement; parent != null; parent = VisualTreeHelper.GetParent(parent))
        {
          // This uses object.Equals, so unlike LogicalHelper, an element whose value is null
          // matches when value is null. The first match ends the search and gives null if that
          // element is not an AncestorType.
          if (object.Equals(parent.GetValue(property), value))
            return (parent as AncestorType);
        }
        return null;
      }
      catch (System.Exception)
      {
        return null;
      }
    }

    public static DependencyObject FindAncestorWithPropertyValue(DependencyProperty property, object value, DependencyObject startElement)
    {
      return FindAncestorWithPropertyValue<DependencyObject>(property, value, startElement);
    }

    public static ChildType FindChild<ChildType>(DependencyObject startElement) where ChildType : class
    {
      if (startElement == null)
        return null;

      // The search is depth-first from the start element itself, with children taken in index
      // order.
      if (startElement is ChildType)
        return (startElement as ChildType);

      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(startElement); i++)
      {
        var childType = FindChild<ChildType>(VisualTreeHelper.GetChild(startElement, i));
        if (childType != null)
          return childType;
      }

      return null;
    }

    public static List<ChildType> FindAllChildren<ChildType>(DependencyObject startElement) where ChildType : class
    {
      var range = new List<ChildType>();
      if (startElement == null)
        return null;

      if (startElement is ChildType)
        range.Add(startElement as ChildType);

      try
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(startElement); i++)
        {
          // Each direct child adds at most the first match in its subtree through FindChild, so a
          // Border holding two TextBlocks adds only the first; the start element adds itself when
          // it matches.
          var foundChild = FindChild<ChildType>(VisualTreeHelper.GetChild(startElement, i));
          if (foundChild != null)
            range.Add(foundChild);
        }
      }
      catch
      {
        return null;
      }
      return range;
    }
  }
}
