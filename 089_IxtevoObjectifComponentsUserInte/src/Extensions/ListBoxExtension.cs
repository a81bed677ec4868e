using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    /// <summary>
    /// Attached properties that add type-ahead search, focus-driven selection clearing and drag of
    /// selected items to a ListBox.
    /// </summary>
    public class ListBoxExtension : DependencyObject
    {
		public static readonly DependencyProperty ClientSideResortProperty = DependencyProperty.RegisterAttached("ClientSideResort", typeof(bool), typeof(ListBoxExtension), new UIPropertyMetadata(false));
		public static bool GetClientSideResort(DependencyObject obj)
		{
			return (bool)obj.GetValue(ClientSideResortProperty);
		}

		public static void SetClientSideResort(DependencyObject obj, bool value)
		{
			obj.SetValue(ClientSideResortProperty, value);
		}

		public static readonly DependencyProperty IsSelectFocusedItemEnabledProperty = DependencyProperty.RegisterAttached("IsSelectFocusedItemEnabled", typeof(bool), typeof(ListBoxExtension), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, IsSelectFocusedItemEnabledChanged));
		public static bool GetIsSelectFocusedItemEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsSelectFocusedItemEnabledProperty);
		}

		public static void SetIsSelectFocusedItemEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsSelectFocusedItemEnabledProperty, value);
		}

		/// <summary>
		/// The old handlers are removed before new ones are added, so toggling the value never
		/// attaches them twice.
		/// </summary>
		private static void IsSelectFocusedItemEnabledChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			ListBox listBox = (ListBox) dependencyObject;
			bool oldValue = (bool) args.OldValue;
			bool newValue = (bool) args.NewValue;
			
			if (oldValue)
			{
				listBox.LostKeyboardFocus -= ListBoxLostKeyboardFocus;
				listBox.GotKeyboardFocus -= ListBoxGotKeyboardFocus;
				listBox.RemoveHandler(ListBox.MouseDownEvent, new MouseButtonEventHandler(ItemClicked));
			}
			if (newValue)
			{
				listBox.LostKeyboardFocus += ListBoxLostKeyboardFocus;
				listBox.GotKeyboardFocus += ListBoxGotKeyboardFocus;
				listBox.AddHandler(ListBox.MouseDownEvent, new MouseButtonEventHandler(ItemClicked));
			}
		}

		/// <summary>
		/// Identifies the IsTextSearchEnabled dependency property
		/// </summary>
		public static readonly DependencyProperty IsTextSearchEnabledProperty = DependencyProperty.RegisterAttached("IsTextSearchEnabled", typeof(bool), typeof(ListBoxExtension), new PropertyMetadata(false, OnIsTextSearchEnabledChanged));

		public static bool GetIsTextSearchEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsTextSearchEnabledProperty);
		}

		public static void SetIsTextSearchEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsTextSearchEnabledProperty, value);
		}

		/// <summary>
		/// Handles changes to the IsTextSearchEnabled property.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnIsTextSearchEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var listBox = sender as ListBox;
			if (listBox == null)
				return;

			if ((bool)e.NewValue)
			{
				listBox.DataContextChanged += OnInternalDataContextChanged;
				listBox.AddHandler(ListBox.KeyDownEvent, new KeyEventHandler(KeyDown), true);
				// Text search walks item containers, which exist only for realized items, so
				// virtualization is turned off while it is enabled.
				listBox.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, false);
			}

			if ((bool)e.OldValue)
			{
				listBox.DataContextChanged -= OnInternalDataContextChanged;
				listBox.RemoveHandler(ListBox.KeyDownEvent, new KeyEventHandler(KeyDown));
				listBox.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
			}
		}

		/// <summary>
		/// Identifies the IsDragEnabledProperty dependency property
		/// </summary>
		public static readonly DependencyProperty IsDragEnabledProperty = DependencyProperty.RegisterAttached("IsDragEnabled", typeof(bool), typeof(ListBoxExtension), new PropertyMetadata(false, OnIsDragEnabledChanged));

		public static bool GetIsDragEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsDragEnabledProperty);
		}

		public static void SetIsDragEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsDragEnabledProperty, value);
		}

		/// <summary>
		/// Handles changes to the IsDragEnabledProperty.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnIsDragEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			var listBox = sender as ListBox;
			var isEnabled = (bool)e.NewValue;
			if (listBox == null)
				return;

			if (isEnabled)
			{
				listBox.PreviewMouseLeftButtonDown += listBox_PreviewMouseLeftButtonDown;
				listBox.PreviewMouseUp += listBox_PreviewMouseUp;
				listBox.PreviewMouseMove += listBox_PreviewMouseMove;
				listBox.SelectionChanged += listBox_SelectionChanged;
			}
			else
			{
				listBox.PreviewMouseLeftButtonDown -= listBox_PreviewMouseLeftButtonDown;
				listBox.PreviewMouseUp -= listBox_PreviewMouseUp;
				listBox.PreviewMouseMove -= listBox_PreviewMouseMove;
				listBox.SelectionChanged -= listBox_SelectionChanged;
			}
		}

		/// <summary>
		/// These fields are static and shared by every ListBox with drag enabled, so they hold
		/// state only for the current mouse gesture.
		/// </summary>
		static private readonly List<object> _removedItems = new List<object>();
		private static Point _dragStartPoint;
		private static FrameworkElement _targetAsStartPoint;
		private static bool _modifierKeysPressed;
		private static bool _manuallyClearedList;

		private static void listBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			var listBox = sender as ListBox;
			if (listBox == null)
				return;

			//this is to fix a problem with selecting + deselecting proeprties,
			foreach (var item in _removedItems.ToArray())
			{
				listBox.SelectedItems.Remove(item);
			}

			var parent = e.Device.Target as FrameworkElement;

			//must clear list on press down if mouse is not over list
			if (parent == null || parent.DataContext == null || !ListBoxContainsItem(listBox, parent.DataContext))
			{
				// Marks the coming SelectionChanged as caused by this clear, so it is not treated
				// as a drag re-add.
				_manuallyClearedList = true;
				listBox.SelectedItems.Clear();
			}
		}

		private static bool ListBoxContainsItem(ListBox listBox, object item)
		{
			// Reference equality is used, so an equal but different object does not count as
			// contained.
			return listBox.Items.Cast<object>().Any(t => t == item);
		}

		private static void listBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_dragStartPoint = e.GetPosition(null);
			_targetAsStartPoint = e.Device.Target as FrameworkElement;
			// Only Control or Shift alone count; a combination such as Control+Shift does not.
			_modifierKeysPressed = Keyboard.Modifiers == ModifierKeys.Control
				||
				Keyboard.Modifiers == ModifierKeys.Shift;
		}

		private static void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The clear from PreviewMouseUp is consumed once here and the remembered items are
			// dropped.
			if (_manuallyClearedList)
			{
				_manuallyClearedList = false;
				_removedItems.Clear();
				return;
			}

			if (_modifierKeysPressed)
			{
				_removedItems.Clear();
			}

			if (e.RemovedItems.Count > 0)
			{
				_removedItems.Clear();

				foreach (var item in e.RemovedItems)
				{
					_removedItems.Add(item);
				}

				var listBox = sender as ListBox;
				if (listBox == null)
					return;

				// With the button still down and no modifier, deselected items are re-added so a
				// multi-selection survives the press that starts a drag.
				if (Mouse.LeftButton == MouseButtonState.Pressed && !_modifierKeysPressed && e.RemovedItems.Count > 0)
				{
					foreach (var item in e.RemovedItems)
					{
						//this is to fix a problem with selecting + deselecting properties,
						//list will always add removed properties, even if you click and release the mouse, this is to fix the problem
						listBox.SelectedItems.Add(item);
					}
				}
			}
		}

		private static void listBox_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			var listBox = sender as ListBox;
			if (listBox == null)
				return;

			var position = e.GetPosition(null);
			var diff = _dragStartPoint - position;
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				// A drag starts only after the pointer moves past the system drag distance on
				// either axis.
				if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
						Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
				{
					if (listBox.SelectedItems.Count > 0)
					{
						// The drag must start on an element whose DataContext is one of this
						// list's items.
						if (_targetAsStartPoint == null || _targetAsStartPoint.DataContext == null)
							return;
						if (!ListBoxContainsItem(listBox, _targetAsStartPoint.DataContext))
							return;

						// Every selected item is cast to ViewModel, so an item of another type
						// throws here.
						ViewModelService.DragDropService.StartDragDropOperation(listBox.SelectedItems.Cast<ViewModel>(), listBox);
					}
				}
			}
		}

		private static void OnInternalDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var listBox = sender as ListBox;
			if (listBox == null)
				return;

			// need to unset and reassign virtualization for this to work properly
			if (e.OldValue != null)
			{
				listBox.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
			}

			if (e.NewValue != null)
			{
				// The inverse of the stored IsTextSearchEnabled value is written back as the virtualization flag.
				listBox.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, !(bool)listBox.GetValue(IsTextSearchEnabledProperty));
			}
		}

        private static void ListBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
			var listBox = (ListBox)sender;
			if (listBox == null)
				return;

			// check the original source for changes - in which case we have to remove the selection
			// after the focus change - otherwise the item will be selected forever ...
	        var originalSourceList = UiHelper.TryFindParent<ListBox>(e.OriginalSource as DependencyObject);
            // Focus lost from inside another list, or from outside any list, clears this list's
            // selection.
            if (listBox != originalSourceList)
            {
				listBox.SelectedIndex = -1;
                return;
            }

            if (e.NewFocus is ContextMenu)
            {
				var contextMenu = ((ContextMenu)e.NewFocus);
				var placementListBox = UiHelper.TryFindParent<ListBox>(contextMenu.PlacementTarget);
				// A context menu opened from this list keeps the selection; one opened from
				// elsewhere clears it.
				if (listBox != placementListBox)
				{
					listBox.SelectedIndex = -1;
					return;
				}
            }

			if (!listBox.IsKeyboardFocusWithin && listBox.SelectedIndex >= 0 && !(e.NewFocus is ContextMenu))
			{
				// removes the selection when losing focus (this is handy for the softkey list)
				listBox.SelectedIndex = -1;
			}
        }

        private static void ListBoxGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var listBox = (ListBox)sender;
		    if (listBox == null)
				return;

			// Keyboard focus moving onto an item selects it, so focus and selection stay together.
			if (listBox.IsKeyboardFocusWithin)
            {
				var uiElement = e.NewFocus as UIElement;
				if (uiElement != null && uiElement is ListBoxItem)
                {
                    ((ListBoxItem)uiElement).IsSelected = true;
                }
            }
        }

		/// <summary>
		/// Method for handling the MouseDown event of lists to take care of deselecting items.
		/// Clicking on the list itself (not on one of its items) removes the current selection.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
		private static void ItemClicked(object sender, MouseButtonEventArgs e)
		{
			var listBox = sender as ListBox;
			if (listBox == null)
				return;

			// Only look at events that got directed to the ListBox itself.
			if (!(e.Source is ListBox))
				return;

			listBox.Focus();

			// remove the selection - a clear deselect state
			if (listBox.SelectedIndex >= 0)
			{
				listBox.SelectedIndex = -1;
			}
		}

		/// <summary>
		/// The KeyDown event triggers when beginning to type an alphanumeric key when the list is in focus
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void KeyDown(object sender, KeyEventArgs e)
		{
			var listBox = sender as ListBox;

			if (listBox == null)
				return;

			var isEnabled = (bool)listBox.GetValue(IsTextSearchEnabledProperty);

			if (!isEnabled)
				return;

			// Ignore shortcuts like ctrl + c to avoid selecting items while copying out the text - performance improvment to the app
			if (e.KeyboardDevice.Modifiers == ModifierKeys.Control || e.KeyboardDevice.Modifiers == ModifierKeys.Alt || e.KeyboardDevice.Modifiers == ModifierKeys.Windows)
			{
				return;
			}

			try
			{
				// Only keys whose name is one character, such as A or 5, start a search.
				if (!IsKeyValid(e.Key))
				{
					return;
				}
					
				try
				{
					// use the dispatcher to wait for the item selection update - otherwise the content would not be up to date
					Application.Current.Dispatcher.BeginInvoke(new Action(delegate
					{
						IList listBoxItems = listBox.SelectedItems;

						// first selected item otherwise, we take the first item always to start to search from there
						var currentListBoxItem = (listBoxItems != null && listBoxItems.Count > 0) ?
													listBox.ItemContainerGenerator.ContainerFromItem(listBoxItems[listBoxItems.Count - 1]) as ListBoxItem :
													listBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;

						if (currentListBoxItem == null)
							return;
						Ixtevo.RiaFramework.RiaViewModel.ViewModel first = currentListBoxItem.DataContext as ViewModel;
						if (first == null)
							return;
						long firstId = first.InstanceId;
						bool foundNewOne = false;
						// The walk wraps around the list and stops on a match, on the starting
						// item's InstanceId, or when a container is missing.
						do
						{
							ListBoxItem nextListBoxItem;
							if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
							{
								nextListBoxItem = GetPreviousItem(currentListBoxItem);
							}
							else
							{
								nextListBoxItem = GetNextItem(currentListBoxItem);
							}

							if (nextListBoxItem != null)
							{
								TextBlock textBlock = UiHelper.FindVisualChild<TextBlock>(nextListBoxItem);
								first = nextListBoxItem.DataContext as ViewModel;

								if (textBlock != null && textBlock.Text != null)
								{
									// this line check, if text of ListBox1 starts with typed character or not
									if (textBlock.Text.ToLower().StartsWith(e.Key.ToString().ToLower()))
									{
										nextListBoxItem.Focus();
										foundNewOne = true;
									}
								}
							}
							currentListBoxItem = nextListBoxItem;
						} while (!foundNewOne && first != null && first.InstanceId != firstId && currentListBoxItem != null);
					}), new object[] { });
				}
				catch (Exception )
				{
				}
			}
			catch (Exception ex)
			{
				ErrorProvider.Instance.AddError(ex);
			}
		}

		private static ListBoxItem GetPreviousItem(ListBoxItem listboxItem)
		{
			var lb = UiHelper.TryFindParent<ListBox>(listboxItem);
			if (lb == null)
				return null;

			int currentIdx = lb.ItemContainerGenerator.IndexFromContainer(listboxItem);
			ListBoxItem newListBoxItem = null;
			if (currentIdx - 1 >= 0)
			{
				newListBoxItem = (ListBoxItem)lb.ItemContainerGenerator.ContainerFromIndex(currentIdx - 1);
			}

			if (newListBoxItem == null)
			{
				// Stepping back from index 0 wraps to the last item; an unrealized container also
				// falls back there.
				newListBoxItem = (ListBoxItem)lb.ItemContainerGenerator.ContainerFromIndex(lb.Items.Count - 1);
			}
			return newListBoxItem;
		}

		private static ListBoxItem GetNextItem(ListBoxItem listboxItem)
		{
			var lb = UiHelper.TryFindParent<ListBox>(listboxItem);
			if (lb == null)
				return null;

			int currentIdx = lb.ItemContainerGenerator.IndexFromContainer(listboxItem);
			ListBoxItem newListBoxItem = null;
			if (currentIdx + 1 <= lb.Items.Count - 1)
			{
				newListBoxItem = (ListBoxItem)lb.ItemContainerGenerator.ContainerFromIndex(currentIdx + 1);
			}

			if (newListBoxItem == null)
			{
				// Stepping past the last item wraps to index 0.
				newListBoxItem = (ListBoxItem)lb.ItemContainerGenerator.ContainerFromIndex(0);
			}
			return newListBoxItem;
		}

		public static bool IsKeyValid(Key key)
		{
			// For example Key.A gives "A", length 1, while Key.Enter gives "Enter" and is
			// rejected.
			return key.ToString().Trim().Length == 1;
		}
	}
}
