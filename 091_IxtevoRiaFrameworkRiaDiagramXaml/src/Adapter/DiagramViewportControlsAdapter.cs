using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaXamlView.Adapter;

namespace Ixtevo.RiaFramework.RiaDiagramXamlView.Adapter
{
    /// <summary>
    /// Builds event parameters for viewport navigation, adding the size of the diagram scroll
    /// viewer so the handler can act relative to what is visible.
    /// </summary>
    public class DiagramViewportControlsAdapter : BaseAdapter
    {

        #region protected def Members

        /// <summary>
        /// Matched against the Tag of a ScrollViewer below the container; the XAML must set the
        /// same string or the viewport size stays unset.
        /// </summary>
        private const string DiagramScrollViewerTag = "DIAGRAM_SCROLL_VIEWER";
        /// <summary>
        /// Tag the ancestor must carry for GetContainerElement to find it; without a match no
        /// viewport size is filled in.
        /// </summary>
        private const string ViewportContainerTag = "VIEWPORT_CONTAINER";
        #endregion

        #region def Methods

        /// <summary>
        /// The function, which must be implemented in a derived class. Depending on the current event type the function must create
        /// a valid event parameter of type BaseSemanticEventParams and return it. Depending on the event data the returned
        /// data may be null.
        /// </summary>
        /// <param name="semanticEvent"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override BaseSemanticStateMachine.BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, Object sender, RoutedEventArgs e)
        {
            // Events other than KeyDown and LeftButtonUp return this empty parameter set rather
            // than null.
            BaseSemanticStateMachine.BaseSemanticEventParams eventParams = new BaseSemanticStateMachine.BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.KeyDown:
                    eventParams = CreateKeyDownParams(sender, e);
                    break;
                case SemanticEvents.MouseLeftButtonUp:
                    eventParams = CreateLeftButtonUpParams(sender, e);
                    break;
            }

            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateLeftButtonUpParams(Object sender, RoutedEventArgs e)
        {
            // The third argument true is passed here as in the key handler; its effect is decided
            // by CreateBaseParams in the base adapter.
            Ixtevo.RiaFramework.RiaDiagram.Handler.DiagramViewportControlsStateMachine.LeftButtonUpEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.DiagramViewportControlsStateMachine.LeftButtonUpEventParams>(sender, e, true);

            // in diagram adapter we may retrieve viewport parameter here
            DependencyObject viewportContainer = GetContainerElement((DependencyObject)e.OriginalSource, ViewportContainerTag);
            // Null when no ancestor carries the container tag, for example when the source sits
            // outside the viewport; the parameters then go out without a size.
            if (viewportContainer != null)
            {
                var scrollViewers = FindVisualChildren<ScrollViewer>(viewportContainer);
                foreach (ScrollViewer scrollViewer in scrollViewers)
                {
                    // Only the first tagged scroll viewer found in depth-first order is used;
                    // later ones are ignored.
                    if ((string)scrollViewer.Tag == DiagramScrollViewerTag)
                    {
                        eventParams.ViewportHeight = scrollViewer.ViewportHeight;
                        eventParams.ViewportWidth = scrollViewer.ViewportWidth;
                        break;
                    }
                }
            }
            return eventParams;
        }

        private BaseSemanticStateMachine.BaseSemanticEventParams CreateKeyDownParams(Object sender, RoutedEventArgs e)
        {
            // Non-keyboard routed events give null here, unlike unhandled event kinds, which give
            // an empty parameter set.
            if (!(e is KeyEventArgs))
                return null;

            KeyEventArgs keyEventArgs = e as KeyEventArgs;

            Ixtevo.RiaFramework.RiaDiagram.Handler.DiagramViewportControlsStateMachine.KeyDownEventParams eventParams = CreateBaseParams<Ixtevo.RiaFramework.RiaDiagram.Handler.DiagramViewportControlsStateMachine.KeyDownEventParams>(sender, e, true);
            eventParams.Key = keyEventArgs.Key;

            // in diagram adapter we may retrieve viewport parameter here
            DependencyObject viewportContainer = GetContainerElement((DependencyObject)e.OriginalSource, ViewportContainerTag);
            // Same lookup as for the button-up event; both must use the same tags to report the
            // same size.
            if (viewportContainer != null)
            {
                var scrollViewers = FindVisualChildren<ScrollViewer>(viewportContainer);
                foreach (ScrollViewer scrollViewer in scrollViewers)
                {
                    if ((string)scrollViewer.Tag == DiagramScrollViewerTag)
                    {
                        eventParams.ViewportHeight = scrollViewer.ViewportHeight;
                        eventParams.ViewportWidth = scrollViewer.ViewportWidth;
                        break;
                    }
                }
            }

            return eventParams;
        }
        #endregion


        #region other def Methods

        /// <summary>
        /// Return the element whose Tag equals the given tag name. This is done by searching upwards in
        /// the logical tree, and in the visual tree where there is no logical parent.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static DependencyObject GetContainerElement(DependencyObject item, string tagName)
        {
            DependencyObject parent = item;

            // Stops at the first element whose string Tag matches, so the innermost matching
            // ancestor wins; returns null after passing the root.
            while (parent != null)
            {
                if (parent is FrameworkElement && ((FrameworkElement)parent).Tag is String && ((String)((FrameworkElement)parent).Tag == tagName))
                    break;
                else
                {
                    // The logical parent is preferred; the visual parent is taken only where there
                    // is none, as inside templates.
                    if (LogicalTreeHelper.GetParent(parent) != null)
                        parent = LogicalTreeHelper.GetParent(parent);
                    else
                        parent = VisualTreeHelper.GetParent(parent);
                }
            }

            return parent;
        }

        /// <summary>
        /// Depth-first, pre-order walk: a matching child is yielded before its own descendants.
        /// Elements of type T nested in other T elements are returned too.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // The child count is reread on each pass, so the loop follows the tree as it is at
                // each step of the lazy enumeration.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Try to find the parent of a dependency object
        /// </summary>
        /// <typeparam name="T">T is the type of parent</typeparam>
        /// <param name="child">the child to start from</param>
        /// <returns>Null, if no parent </returns>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = GetParentObject(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                //use recursion until it reaches a Parent of the correct type
                return TryFindParent<T>(parentObject);
            }
        }


        /// <summary>
        /// For content elements, the content parent comes first and then the logical parent;
        /// framework elements use the logical parent; everything else, and framework elements
        /// without one, falls back to the visual parent.
        /// </summary>
        public static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;
            ContentElement contentElement = child as ContentElement;

            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;

                FrameworkContentElement fce = contentElement as FrameworkContentElement;
                return fce != null ? fce.Parent : null;
            }

            FrameworkElement frameworkElement = child as FrameworkElement;

            if (frameworkElement != null)
            {
                DependencyObject parent = frameworkElement.Parent;
                if (parent != null) return parent;
            }
            //if it's not a ContentElement / FrameworkElement, rely on VisualTreeHelper
            return VisualTreeHelper.GetParent(child);
        }

        #endregion
    }
}
