/*
 * Adds four boolean attached behaviours to a WPF ListView: Space and Return key handling, toggling
 * a row's view-model flag on mouse up, jumping to a row by its first letter, and switching
 * scrolling between pixel and item units. Each property's change callback attaches or detaches a
 * static routed-event handler on the ListView. The handlers read the attached values back from the
 * ListView when the event fires, so the properties interact: Space toggling sits in the
 * ReturnPassThrough handler but only acts when ContainsCheckBox is also true. Rows are expected to
 * have a ViewModel as DataContext, and its IsSelected flag is the state being toggled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
	/// <summary>
	/// Holds only static members and serves as the owner type of the attached property
	/// registrations below.
	/// </summary>
	public class ListViewExtension : DependencyObject
	{
		/// <summary>
		/// All four properties default to false, and WPF runs a change callback only when the value
		/// really changes, so a ListView that never sets one gets no handler.
		/// </summary>
		public static readonly DependencyProperty ReturnPassThroughProperty =
			DependencyProperty.RegisterAttached("ReturnPassThrough", typeof(bool), typeof(ListViewExtension), new PropertyMetadata(false, OnReturnpassThroughChanged));

		public static readonly DependencyProperty IsTextSearchEnabledProperty =
			DependencyProperty.RegisterAttached("IsTextSearchEnabled", typeof(bool), typeof(ListViewExtension), new PropertyMetadata(false, OnIsTextSearchEnabledChanged));

		public static readonly DependencyProperty ContainsCheckBoxProperty =
			DependencyProperty.RegisterAttached("ContainsCheckBox", typeof(bool), typeof(ListViewExtension), new PropertyMetadata(false, OnContainsCheckBoxChanged));

		public static readonly DependencyProperty IsPixelScrollUnitProperty =
			DependencyProperty.RegisterAttached("IsPixelScrollUnit", typeof(bool), typeof(ListViewExtension), new PropertyMetadata(false, OnIsPixelScrollUnitChanged));

		public static bool GetReturnPassThrough(DependencyObject obj)
		{
			return (bool)obj.GetValue(ReturnPassThroughProperty);
		}

		public static void SetReturnPassThrough(DependencyObject obj, bool value)
		{
			obj.SetValue(ReturnPassThroughProperty, value);
		}

		public static bool GetIsTextSearchEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsTextSearchEnabledProperty);
		}

		public static void SetIsTextSearchEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsTextSearchEnabledProperty, value);
		}

		public static bool GetContainsCheckBox(DependencyObject obj)
		{
			return (bool)obj.GetValue(ContainsCheckBoxProperty);
		}

		public static void SetContainsCheckBox(DependencyObject obj, bool value)
		{
			obj.SetValue(ContainsCheckBoxProperty, value);
		}

		public static bool GetIsPixelScrollUnit(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsPixelScrollUnitProperty);
		}

		public static void SetIsPixelScrollUnit(DependencyObject obj, bool value)
		{
			obj.SetValue(IsPixelScrollUnitProperty, value);
		}

		private static void OnIsPixelScrollUnitChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			// The property can be set on any element, but only a ListView is acted on; any other
			// element is ignored without error.
			if (!(obj is ListView listView))
			{
				return;
			}

			SetScrollUnitPixelEnum(listView, (bool)e.NewValue);
		}

		// PROGRAMMING CONCEPTS: Writing a Reusable Class to Set an Attached Property Value - http://msdn.microsoft.com/en-us/library/system.windows.frameworkelement.setvalue.aspx

		private static void SetScrollUnitPixelEnum(ListView listView, bool isPixelScrollUnit)
		{
			// Use FirstOrDefault() instead of SingleOrDefault() to be able to set another Attached DependencyProperty with the same name
			var scrollUnit = GetAttachedProperties(listView).FirstOrDefault(dp => dp.Name == "ScrollUnit");
			// The property is looked up by name at runtime, so if no attached property called
			// ScrollUnit appears for this ListView, setting IsPixelScrollUnit does nothing.
			if (scrollUnit == null)
			{
				return;
			}

			// The values come from whatever enum type the found property declares; the method
			// needs members named exactly Pixel and Item, and returns without a change if either
			// is missing.
			var scrollUnitEnums = scrollUnit.PropertyType.GetEnumValues().Cast<Enum>().ToList();
			if (!scrollUnitEnums.Any())
			{
				return;
			}

			var pixelScrollUnitEnum = scrollUnitEnums.FirstOrDefault(scrollUnitEnum => scrollUnitEnum.ToString() == "Pixel");
			var itemScrollUnitEnum = scrollUnitEnums.FirstOrDefault(scrollUnitEnum => scrollUnitEnum.ToString() == "Item");

			if (pixelScrollUnitEnum == null || itemScrollUnitEnum == null)
			{
				return;
			}

			// True selects the Pixel member and false selects Item, so turning the property off
			// sets Item explicitly instead of clearing the value.
			listView.SetValue(scrollUnit, isPixelScrollUnit ? pixelScrollUnitEnum : itemScrollUnitEnum);
		}

		/// <summary>
		/// http://stackoverflow.com/questions/4379898/how-to-find-all-set-dependency-properties-on-a-wpf-element
		/// </summary>
		/// <param name="listView"></param>
		/// <returns></returns>
		private static IEnumerable<DependencyProperty> GetAttachedProperties(ListView listView)
		{
			// The All filter makes TypeDescriptor list attached properties as well as ordinary
			// ones; FromProperty returns null for plain CLR properties, and those are skipped.
			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(listView, new[] { new PropertyFilterAttribute(PropertyFilterOptions.All) }))
			{
				var dpd = DependencyPropertyDescriptor.FromProperty(descriptor);
				if (dpd != null && dpd.IsAttached)
				{
					// Results are yielded lazily, so the FirstOrDefault caller stops enumerating
					// at the first ScrollUnit match.
					yield return dpd.DependencyProperty;
				}
			}
		}

		private static void OnReturnpassThroughChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is ListView listView))
			{
				return;
			}

			// Because the value is a bool and the callback only runs on a change, exactly one of
			// the two branches runs: false to true adds the handler, true to false removes it.
			if ((bool)e.NewValue)
			{
				// The final true argument registers the handler for handled events too, so it
				// still runs after another element has marked the key handled.
				listView.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnListViewPreviewKeyDown), true);
			}

			if ((bool)e.OldValue)
			{
				// A new delegate to the same static method compares equal to the one that was
				// added, so this removes the earlier registration.
				listView.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(OnListViewPreviewKeyDown));
			}
		}

		private static void OnIsTextSearchEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is ListView listView))
			{
				return;
			}

			if ((bool)e.NewValue)
			{
				listView.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(KeyDown), true);

				// Fix: UIElement.KeyDown behaves abnormally when VirtualizingStackPanel.IsVirtualizing is set to true - http://msdn.microsoft.com/en-us/library/system.windows.controls.virtualizingstackpanel.isvirtualizing.aspx
				listView.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, false);
			}

			if ((bool)e.OldValue)
			{
				listView.RemoveHandler(UIElement.KeyDownEvent, new KeyEventHandler(KeyDown));
				// Turning the search off sets IsVirtualizing to true explicitly, which replaces
				// any value the ListView had before the search was enabled.
				listView.SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
			}
		}

		private static void OnContainsCheckBoxChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(sender is ListView listView))
			{
				return;
			}

			if ((bool)e.NewValue)
			{
				// Unlike the key handlers, this one is added without handledEventsToo, so it does
				// not run when an earlier handler has already handled the mouse up.
				listView.AddHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(PreviewMouseUpEventHandler));
			}

			if ((bool)e.OldValue)
			{
				listView.RemoveHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(PreviewMouseUpEventHandler));
			}
		}

		private static void PreviewMouseUpEventHandler(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (!(sender is ListView listView))
				{
					return;
				}

				// The original source is usually an inner element of the row such as a TextBlock,
				// so the containing ListViewItem is looked up through its parents.
				var listViewItem = GetListViewItem(e.OriginalSource);

				switch (e.ChangedButton)
				{
					case MouseButton.Left:
					case MouseButton.Right:
						{
							// Don't toggle IsSelected when clicking on CheckBox
							if (listViewItem == null)
							{
								// When mouse clicks on scrollbar of ListView, ListView loses focus which make mouse wheel unusable => this is WPF bug: The ListView fails to keep focus in a special case and that's when actively using the scrollbars to scroll
								// http://social.msdn.microsoft.com/Forums/en-US/wpf/thread/35350a32-3c79-47a8-80b0-cae0312ebc21
								// use alternate approach to check if user has clicked on scrollbar or not
								if (UiHelper.TryFindParent<ScrollViewer>((DependencyObject)e.OriginalSource) != null)
									return;
								if (UiHelper.TryFindParent<ScrollBar>((DependencyObject)e.OriginalSource) != null)
									return;

								// http://support.microsoft.com/kb/320454#keyboard
								if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == 0)
								{
									// Clicking empty space inside the ListView but outside any row
									// gives the ListView focus, unless Ctrl or Shift is held.
									listView.Focus();
								}
								return;
							}

							// http://support.microsoft.com/kb/320454#keyboard
							if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != (ModifierKeys.Control | ModifierKeys.Shift) && Keyboard.Modifiers == 0 && (bool)listView.GetValue(ContainsCheckBoxProperty))
							{
								ToggleItemSelection(listViewItem);
							}

							// http://www.codeproject.com/Articles/12132/WPF-Focusing-UI-Elements-Forcing-Update-on-Selecti
							listViewItem.Focus();
						}
						break;
				}
			}
			catch (Exception exc)
			{
				// Exceptions do not propagate out of the handler; they are recorded in
				// ErrorProvider.
				ErrorProvider.Instance.AddError(exc);
			}
		}

		private static ListViewItem GetListViewItem(object item)
		{
			if (!(item is DependencyObject dependencyObject))
			{
				return null;
			}

			// If one clicks for example directly on a TextBlock (which is child of ListViewItem), then this TextBlock cannot be directly casted to ListViewItem.
			if (dependencyObject is ListViewItem listViewItem)
			{
				return listViewItem;
			}

			return UiHelper.TryFindParent<ListViewItem>(dependencyObject);
		}

		private static void OnListViewPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (!(sender is ListView listView))
			{
				return;
			}

			if ((bool)listView.GetValue(ContainsCheckBoxProperty))
			{
				switch (e.Key)
				{
					case Key.Space:
						// Space toggles the flag on every selected row and is marked handled;
						// because this code runs in the ReturnPassThrough handler, Space does this
						// only while ReturnPassThrough is also true.
						ToggleItemSelection(listView);
						e.Handled = true;
						break;
				}
			}

			if (!(bool)listView.GetValue(ReturnPassThroughProperty))
			{
				return;
			}

			// PLM00012597: [UI] Inplace Edit lässt Datensatzauswahl in Liste offen
			if (e.OriginalSource is ButtonBase)
			{
				// Return pressed while a button-based control has focus is left as it is, so that
				// control keeps its own handling of the key.
				return;
			}

			// http://blogs.msdn.com/b/delay/archive/2005/12/14/handling_the_pastevent_on_keydown_and_passing_it_on_to_the_ui.aspx
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				// Setting Handled back to false lets later handlers see the Return key as
				// unhandled, even after something earlier on the route handled it.
				e.Handled = false;
			}
		}

		// http://gallery.technet.microsoft.com/scriptcenter/WPF-Custom-Listbox-that-8fb9ed42#content
		//Modified to handle VirtualStackPanel Exceptions
		private static void KeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is ListView listView))
			{
				return;
			}

			if (!(bool)listView.GetValue(IsTextSearchEnabledProperty))
			{
				return;
			}

			// Only a single Ctrl, Alt or Windows modifier is swallowed here; combinations such as
			// Ctrl+Shift are not equal to any of the three and go on to the key check.
			if (e.KeyboardDevice.Modifiers == ModifierKeys.Control || e.KeyboardDevice.Modifiers == ModifierKeys.Alt || e.KeyboardDevice.Modifiers == ModifierKeys.Windows)
			{
				e.Handled = true;
				return;
			}

			try
			{
				if (IsKeyValid(e.Key))
				{
					try
					{
						// The search runs later through the dispatcher, after the current key
						// event has finished, and the outer catch only sees exceptions from
						// scheduling it.
						Application.Current.Dispatcher.BeginInvoke(() =>
						{
							var itemList1 = listView.SelectedItems;
							// The search starts at the container of the last selected item, or at
							// the first row when nothing is selected.
							var listItem = itemList1 == null || itemList1.Count <= 0 ? listView.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem : listView.ItemContainerGenerator.ContainerFromItem(itemList1[itemList1.Count - 1]) as ListViewItem;
							if (listItem == null)
							{
								return;
							}

							var vmItem = listItem.DataContext as ViewModel;
							if (vmItem == null)
							{
								return;
							}

							// The starting row's InstanceId marks the point where a full wrap
							// around the list ends the loop without a match.
							var oldID = vmItem.InstanceId;
							var itemFound = false;
							do
							{
								// Iterate upwards or downwards based on Shift key
								var newItem = e.KeyboardDevice.Modifiers == ModifierKeys.Shift ? GetPreviousItem(listItem) : GetNextItem(listItem);
								if (newItem != null)
								{
									var textBlock = UiHelper.FindVisualChild<TextBlock>(newItem);
									vmItem = newItem.DataContext as ViewModel;

									if (textBlock != null)
									{
										var header = textBlock.Text;
										if (header != null)
										{
											// The comparison uses the text of the row's first
											// TextBlock and the key name, both lower-cased; for
											// example pressing B with rows apple, Banana, cherry
											// and apple selected moves focus to Banana.
											if (header.ToLower().StartsWith(e.Key.ToString().ToLower()))
											{
												newItem.Focus();
												itemFound = true;
											}
										}
									}
								}

								// The loop stops on a match, on a null container, on a row without
								// a ViewModel, or when it comes back to the starting row.
								listItem = newItem;
							}
							while (!itemFound && vmItem != null && vmItem.InstanceId != oldID && listItem != null);
						});
					}
					catch (Exception)
					{
						// DO Nothing    
					}
				}
			}
			catch (Exception exc)
			{
				ErrorProvider.Instance.AddError(exc);
			}
		}

		private static void ToggleItemSelection(ListView listView)
		{
			// If one of the selected viewmodels is selected then unselect all, else select all
			if (listView.SelectedItems.Cast<ViewModel>().Any(viewModel => viewModel.IsSelected))
			{
				foreach (var item in listView.SelectedItems)
				{
					((ViewModel)item).IsSelected = false;
				}
			}
			else
			{
				foreach (var item in listView.SelectedItems)
				{
					((ViewModel)item).IsSelected = true;
				}
			}
		}

		private static void ToggleItemSelection(ListViewItem listViewItem)
		{
			if (listViewItem.DataContext is ViewModel viewModel)
			{
				// A row whose DataContext is not a ViewModel is left as it is.
				viewModel.IsSelected = !viewModel.IsSelected;
			}
		}

		// http://www.codeproject.com/Articles/36487/Select-Next-Previous-UIElement-of-Focus
		private static ListViewItem GetPreviousItem(ListViewItem listViewItem)
		{
			var listView = UiHelper.TryFindParent<ListView>(listViewItem);
			if (listView == null)
			{
				return null;
			}

			var currentIndex = listView.ItemContainerGenerator.IndexFromContainer(listViewItem);

			ListViewItem prevItem = null;
			if (currentIndex - 1 >= 0)
			{
				prevItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(currentIndex - 1);
			}

			// The search wraps around: from index 0 the previous row is the last one, at index
			// Items.Count - 1.
			return prevItem ?? (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(listView.Items.Count - 1);
		}

		private static ListViewItem GetNextItem(ListViewItem listViewItem)
		{
			var listView = UiHelper.TryFindParent<ListView>(listViewItem);
			if (listView == null)
			{
				return null;
			}

			var currentIndex = listView.ItemContainerGenerator.IndexFromContainer(listViewItem);
			ListViewItem nextItem = null;
			// The search wraps forward: with five items, index 4 gives 5, which is past 4, so the
			// first row's container is returned.
			if (currentIndex + 1 <= listView.Items.Count - 1)
			{
				nextItem = (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(currentIndex + 1);
			}

			return nextItem ?? (ListViewItem)listView.ItemContainerGenerator.ContainerFromIndex(0);
		}

		public static bool IsKeyValid(Key key)
		{
			// http://msdn.microsoft.com/en-us/library/system.windows.input.key(v=vs.110).aspx
			return key.ToString().Trim().Length == 1;
		}
	}
}
