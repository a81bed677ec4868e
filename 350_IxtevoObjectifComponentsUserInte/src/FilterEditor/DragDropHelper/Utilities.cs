namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor.DragDropHelper
{
    #region using

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml;

    #endregion using

    /// <summary>
    /// Utility class for methods that don't belong to certain classes.
    /// </summary>
    public static class Utilities
    {
        #region methods

        /// <summary>
        /// Determines whether this instance [has vertical orientation] and the specified item container.
        /// </summary>
        /// <param name="itemContainer">The item container.</param>
        /// <returns>
        ///   <c>true</c> if this instance [has vertical orientation] the specified item container; otherwise, <c>false</c>.
        /// </returns>
        public static bool HasVerticalOrientation(FrameworkElement itemContainer)
        {
            // if not WrapPanel or StackPanel container is Vertical by default
            bool result = true;

            // A null container, or a parent that is not a StackPanel or WrapPanel (a non-Panel
            // parent becomes null through the cast), keeps the vertical default.
            if (itemContainer != null)
            {
                // get parent item
                Panel parent = VisualTreeHelper.GetParent(itemContainer) as Panel;

                // see what kind of parent panel we have and determine it's orientation
                if (parent is StackPanel stackPanel)
                {
                    result = stackPanel.Orientation == Orientation.Vertical;
                }
                else if (parent is WrapPanel wrapPanel)
                {
                    result = wrapPanel.Orientation == Orientation.Vertical;
                }
            }

            return result;
        }

        /// <summary>
        /// Insert into items control.
        /// </summary>
        /// <param name="refNode">The touched node.</param>
        /// <param name="movedNode">The moved node.</param>
        /// <param name="beforeRefNode">if set to <c>true</c> [before refnode].</param>
        internal static void InsertItemInItemsControl(XmlLinkedNode refNode, XmlLinkedNode movedNode, bool beforeRefNode)
        {
            // With either node missing, or a node dropped on itself, the tree is left unchanged.
            if (movedNode != null && refNode != null && movedNode != refNode)
            {
                try
                {
                    XmlNode destParentNode = refNode.ParentNode;

                    // drop on root element > do nothing
                    if (destParentNode == null)
                    {
                        return;
                    }
                    
                    // drop on a descendant of the dragged node > do nothing
                    for (XmlNode ancestor = destParentNode; ancestor != null; ancestor = ancestor.ParentNode)
                    {
                        if (ancestor == movedNode)
                        {
                            return;
                        }
                    }

                    // Read before any insert, because afterwards movedNode's ParentNode is the
                    // destination.
                    XmlNode sourceParentNode = movedNode.ParentNode;
                    bool refNodeIsFirst = refNode.PreviousSibling == null;

                    // A condition moves together with the combination operator directly before it,
                    // so the operator stays with the condition it joins.
                    XmlNode combinationNode = null;
                    if (movedNode.PreviousSibling != null && movedNode.PreviousSibling.Name == FilterXmlFactory.COMBINATIONOPERATOR)
                    {
                        combinationNode = movedNode.PreviousSibling;

                        // drop on dragged node > do nothing
                        if (refNode == combinationNode)
                        {
                            return;
                        }

                        // InsertBefore and InsertAfter first take a node that is already in the
                        // tree out of its old place, so the source parent needs no explicit
                        // RemoveChild.
                        if (beforeRefNode)
                        {
                            destParentNode.InsertBefore(combinationNode, refNode);
                        }
                        else
                        {
                            destParentNode.InsertAfter(combinationNode, refNode);
                        }
                    }

                    // Before gives operator, moved, ref, or moved, operator, ref when ref is the
                    // first child. After gives ref, operator, moved, so the
                    // moved node is anchored after the operator rather than after ref.
                    if (beforeRefNode)
                    {
                        destParentNode.InsertBefore(movedNode, refNodeIsFirst && combinationNode != null ? combinationNode : refNode);
                    }
                    else
                    {
                        XmlNode bound =
                            combinationNode == null ? refNode : combinationNode;
                        destParentNode.InsertAfter(movedNode, bound);
                    }

                    // remove "empty" parent node(s)
                    if (sourceParentNode.HasChildNodes
                            && sourceParentNode.FirstChild.Name == FilterXmlFactory.COMBINATIONOPERATOR)
                    {
                        // When the moved node was the first condition, it had no operator in front
                        // of it, and its former next sibling's operator now leads the source
                        // parent. Removing that operator keeps operators only between conditions.
                        sourceParentNode.RemoveChild(sourceParentNode.FirstChild);
                    }
                    else
                    {
                        // Otherwise the source parent may have been left with no children. It and
                        // any ancestors this empties are removed.
                        RemoveEmptyParentNodes(sourceParentNode);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as a plain Exception whose message carries the
                    // original exception text.
                    throw new Exception(string.Format("Debug InsertItemInItemsControl: {0} - {1}", ex, ex.InnerException));
                }
            }
        }

        /// <summary>
        /// Checks if the clicked point is in the first half of an item.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="clickedPoint">The clicked point.</param>
        /// <param name="hasVerticalOrientation">if set to <c>true</c> [has vertical orientation].</param>
        /// <returns>
        ///   <c>true</c> if is in first half; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsInFirstHalf(FrameworkElement container, Point clickedPoint, bool hasVerticalOrientation)
        {
            if (hasVerticalOrientation)
            {
                return clickedPoint.Y < container.ActualHeight / 2.0;
            }
            
            return clickedPoint.X < container.ActualWidth / 2.0;
        }

        /// <summary>
        /// Determines whether [is in first half] [the specified container].
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="previousContainer">The previous container.</param>
        /// <param name="clickedPoint">The clicked point.</param>
        /// <param name="hasVerticalOrientation">if set to <c>true</c> [has vertical orientation].</param>
        /// <returns>
        ///   <c>true</c> if [is in first half] [the specified container]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsInFirstHalf(
          FrameworkElement container,
          FrameworkElement previousContainer,
          Point clickedPoint,
          bool hasVerticalOrientation)
        {
            if (hasVerticalOrientation)
            {
                // (c + p) / 2 - p equals (c - p) / 2. With a container of 40 and a previous
                // container of 20, the split is at 10. A previous container larger than this one
                // gives a negative split.
                return clickedPoint.Y < (container.ActualHeight + previousContainer.ActualHeight) / 2.0 - previousContainer.ActualHeight;
            }

            return clickedPoint.X < (container.ActualWidth + previousContainer.ActualWidth) / 2.0 - previousContainer.ActualWidth;
        }

        /// <summary>
        /// Check if element was moved enough to perform a move.
        /// </summary>
        /// <param name="initialMousePosition">The initial mouse position value.</param>
        /// <param name="currentPosition">The current position value.</param>
        /// <returns>
        ///   <c>true</c> if is movement big enough; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMovementBigEnough(Point initialMousePosition, Point currentPosition)
        {
            // Reaching the system drag distance on either axis is enough, so small movement on
            // both axes does not start a drag.
            return (Math.Abs(currentPosition.X - initialMousePosition.X) >= SystemParameters.MinimumHorizontalDragDistance) ||
                (Math.Abs(currentPosition.Y - initialMousePosition.Y) >= SystemParameters.MinimumVerticalDragDistance);
        }

        /// <summary>
        /// Removes the empty parent nodes.
        /// </summary>
        /// <param name="node">The node.</param>
        public static void RemoveEmptyParentNodes(XmlNode node)
        {
            if (node != null && !node.HasChildNodes)
            {
                XmlNode nodeParent = node.ParentNode;
                if (nodeParent != null)
                {
                    // The operator before the emptied node goes with it, so no operator is left
                    // without a condition after it.
                    if (node.PreviousSibling != null && node.PreviousSibling.Name == FilterXmlFactory.COMBINATIONOPERATOR)
                    {
                        nodeParent.RemoveChild(node.PreviousSibling);
                    }

                    nodeParent.RemoveChild(node);
                    // Walks upward and stops at the first ancestor that still has children or has
                    // no parent.
                    RemoveEmptyParentNodes(nodeParent);
                }
            }
        }
        #endregion methods
    }
}
