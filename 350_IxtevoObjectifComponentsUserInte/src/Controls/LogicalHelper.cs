/*
 * Searches the WPF logical tree from a given element. Ancestor lookups climb with
 * LogicalTreeHelper.GetParent, child lookups descend depth-first through
 * LogicalTreeHelper.GetChildren, and FindChildRange cuts a slice out of FindAllChildren's list.
 * Null input gives null, and exceptions raised during a walk become a null result instead of
 * reaching the caller.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
  public static class LogicalHelper
  {
    #region FindAncestor
    /// <summary>
    /// This method is an alternative to WPF's
    /// <see cref="LogicalTreeHelper.GetParent"/> method, which also supports content elements.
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
          // The abort test comes before the step. A start element of the abort type therefore
          // yields null at once, and the start element itself is never returned as a match.
          if (parent is AbortAtAncestorType)
            break;

          parent = LogicalTreeHelper.GetParent(parent);

          // A parent is tested for a match before the next loop's abort test, so
          // FindAncestor<Window> returns a Window parent even though Window is also the abort
          // type.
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

    /// <summary>
    /// Unlike FindAncestor, this test includes the start element itself. It returns null when the
    /// matching element is not an AncestorType; elements for which GetValue yields null are
    /// passed over.
    /// </summary>
    public static AncestorType FindAncestorWithPropertyValue<AncestorType>(DependencyProperty property, object value, DependencyObject startElement) where AncestorType : DependencyObject
    {
      try
      {
        for (DependencyObject parent = startElement; parent != null; parent = LogicalTreeHelper.GetParent(parent))
        {
          object propertyValue = parent.GetValue(property);
          if (propertyValue != null && propertyValue.Equals(value))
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
    #endregion

    #region FindChild
    public static ChildType FindChild<ChildType>(DependencyObject startElement) where ChildType : class
    {
      if (startElement == null)
        return null;

      // The start element itself counts. Otherwise children are searched in order, each one's
      // whole subtree before its next sibling.
      if (startElement is ChildType)
        return (startElement as ChildType);

      foreach (object child in LogicalTreeHelper.GetChildren(startElement))
      {
        // Children that are not DependencyObjects, such as plain strings, become null through the
        // cast and return null from the recursive call.
        var childType = FindChild<ChildType>(child as DependencyObject);
        if (childType != null)
          return childType;
      }

      return null;
    }
    #endregion

    #region FindAllChildren
    public static List<ChildType> FindAllChildren<ChildType>(DependencyObject element)
      where ChildType : DependencyObject
    {
      var range = new List<ChildType>();
      if (element == null)
        return null;

      if (element is ChildType)
        range.Add(element as ChildType);

      try
      {
        foreach (var child in LogicalTreeHelper.GetChildren(element))
        {
          var dependencyObject = child as DependencyObject;
          if (dependencyObject != null)
          {
            // A nested call that throws while listing its own children returns null, and that
            // subtree is left out; only a failure at this level nulls the whole result.
            var foundChildren = FindAllChildren<ChildType>(dependencyObject);
            if (foundChildren != null)
              range.AddRange(foundChildren);
          }
        }
      }
      catch
      {
        return null;
      }
      return range;
    }

    public static List<ChildType> FindChildRange<ChildType>(DependencyObject element, ChildType start, ChildType end)
      where ChildType : DependencyObject
    {
      List<ChildType> range = FindAllChildren<ChildType>(element);
      if (range == null)
        return null;

      // Example: for [a, b, c, d, e] with start b and end d, the first removal leaves [b, c, d,
      // e]; end is then at index 2, and removing everything after it gives [b, c, d]. If start is
      // not found, the head stays; if end is not found, the tail stays.
      var indexOf = range.IndexOf(start);
      if (indexOf != -1)
        range.RemoveRange(0, indexOf);

      var lastIndexOf = range.IndexOf(end);
      if (lastIndexOf != -1)
        range.RemoveRange(lastIndexOf + 1, range.Count - (lastIndexOf + 1));

      return range;
    }
    #endregion
  }
}
