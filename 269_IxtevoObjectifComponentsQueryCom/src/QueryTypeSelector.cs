/*
 * An attached property subscribes a shared handler to a routed event. The handler marks the event
 * handled and flips IsChecked on the RelationViewModel behind the original source. Checking a
 * relation checks every RelationViewModel ancestor. Unchecking it clears its already-loaded
 * descendants.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml
{
	using Event = RoutedEvent;

	public class QueryTypeSelector
	{
		/// <summary>
		/// This field must stay above the registration that uses it, because static fields
		/// initialize in order.
		/// </summary>
		private static readonly PropertyMetadata PreviewMouseLeftButtonDownMetaData = new PropertyMetadata(null, new PropertyChangedCallback(PreviewMouseLeftButtonDownChanged));
		
		public static readonly DependencyProperty PreviewMouseLeftButtonDownProperty = DependencyProperty.RegisterAttached(
			"PreviewMouseLeftButtonDown", typeof(Event), typeof(QueryTypeSelector), PreviewMouseLeftButtonDownMetaData);

		private static readonly RoutedEventHandler _previewMouseLeftButtonDownEventHandler = PreviewMouseLeftButtonDownEventHandler;

		public static void SetPreviewMouseLeftButtonDown(FrameworkElement element, RoutedEvent value)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			element.SetValue(PreviewMouseLeftButtonDownProperty, value);
		}

		public static RoutedEvent GetPreviewMouseLeftButtonDown(FrameworkElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}

			return (RoutedEvent)element.GetValue(PreviewMouseLeftButtonDownProperty);
		}

		private static void PreviewMouseLeftButtonDownEventHandler(object sender, RoutedEventArgs e)
		{
			// Handling the event first keeps later handlers on the route from also reacting to the
			// same click.
			e.Handled = true;
			SetSelectionState(sender, e);
		}

		private static void PreviewMouseLeftButtonDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue != null)
			{
				((FrameworkElement)d).RemoveHandler((Event)e.OldValue, _previewMouseLeftButtonDownEventHandler);
			}

			if (e.NewValue != null)
			{
				((FrameworkElement)d).AddHandler((Event)e.NewValue, _previewMouseLeftButtonDownEventHandler);
			}
		}

        private static void SetSelectionState(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            var treeViewItem = sender as TreeViewItem;
            if ((checkBox == null || !checkBox.IsLoaded) && treeViewItem == null)
            {
                return;
            }

            var element = e.OriginalSource as FrameworkElement;
            if (element == null)
            {
                return;
            }
            
            // The DataContext is assumed to be a RelationViewModel. Any other data context makes
            // relation null, and the next line throws.
            var relation = element.DataContext as RelationViewModel;

            relation.IsChecked = !relation.IsChecked;

            if (relation.IsChecked)
            {
                // Checking a grandchild sets its parent and grandparent true, so a checked
                // relation always has a checked path upward. The walk stops at the first parent
                // that is not a RelationViewModel.
                for (var parent = relation.ParentViewModel as RelationViewModel; parent != null; parent = parent.ParentViewModel as RelationViewModel)
                {
                    parent.IsChecked = true;
                }
            }
            else
            {
                // Unchecking only clears descendants, so parents stay checked.
                SetSubRelationCheckedState(relation, false);
            }
		}

        private static void SetSubRelationCheckedState(RelationViewModel relation, bool value)
        {
            // Recursion stops where children are not loaded yet. An unexpanded subtree is not
            // walked, so no lazy load is triggered, and it keeps its state.
            if (!relation.AreLazyChildrenLoaded)
            {
                return;
            }

            foreach (var sr in relation.AvailableRelations)
            {
                sr.IsChecked = value;
                SetSubRelationCheckedState(sr, value);
            }
        }
    }
}
