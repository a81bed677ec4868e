/*
 * Code-behind for a glossary list. It filters the entry list box by the search text once typing
 * pauses for 250 ms, and refreshes the list whenever an entry's Name changes. It also swallows Tab
 * keys that arise outside any rich text box. When the DataContext becomes a GlossaryWindowModel,
 * the control subscribes to its GlossaryEntries collection and to each entry's PropertyChanged,
 * and drops those subscriptions from the previous model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for GlossaryUserControl.xaml
	/// </summary>
	public partial class GlossaryUserControl
	{
		/// <summary>
		/// Attached bool, false by default. Its change callback copies the new value into the
		/// GlossaryWindowModel held as the element's DataContext at that moment. A DataContext
		/// assigned later does not receive the value.
		/// </summary>
		public static readonly DependencyProperty NeedToConfirmCancelEditingProperty = DependencyProperty.RegisterAttached(
			"NeedToConfirmCancelEditing", typeof(bool), typeof(GlossaryUserControl), new PropertyMetadata(false, OnNeedToConfirmCancelEditingChanged));

		public static bool GetNeedToConfirmCancelEditing(DependencyObject obj)
		{
			return (bool)obj.GetValue(NeedToConfirmCancelEditingProperty);
		}

		public static void SetNeedToConfirmCancelEditing(DependencyObject obj, bool value)
		{
			obj.SetValue(NeedToConfirmCancelEditingProperty, value);
		}

		[System.Windows.AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.Panel))]
		private static void OnNeedToConfirmCancelEditingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Elements that are not FrameworkElements, or whose DataContext is another type, are
			// silently ignored.
			if (!(d is FrameworkElement element))
			{
				return;
			}

			if (!(element.DataContext is GlossaryWindowModel glossaryWindowModel))
			{
				return;
			}

			glossaryWindowModel.NeedToConfirmCancelEditing = (bool)e.NewValue;
		}

		private readonly DispatcherTimer _dispatcherTimerToFilterListBox = new DispatcherTimer();

		/// <summary>
		/// Initializes a new instance of the <see cref="GlossaryUserControl"/> class.
		/// </summary>
		public GlossaryUserControl()
		{
			// Subscribed before InitializeComponent, so a DataContext assigned while the XAML
			// loads also reaches the handler.
			DataContextChanged += GlossaryUserControl_DataContextChanged;

			InitializeComponent();

			_dispatcherTimerToFilterListBox.Tick += DispatcherTimerToFilterListBoxTick;
			// The 250 ms interval is the quiet period the search text must hold before filtering
			// runs.
			_dispatcherTimerToFilterListBox.Interval = new TimeSpan(0, 0, 0, 0, 250);
		}

		private void GlossaryUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.OldValue is GlossaryWindowModel glossaryWindowModelOld)
			{
				// Entries are tracked only when the collection raises change notifications.
				// Otherwise neither the collection nor its items are subscribed.
				if (glossaryWindowModelOld.GlossaryEntries is System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged)
				{
					DetachFromItems(glossaryWindowModelOld.GlossaryEntries.OfType<System.ComponentModel.INotifyPropertyChanged>());
					notifyCollectionChanged.CollectionChanged -= Collection_CollectionChanged;
				}
			}

			if (e.NewValue is GlossaryWindowModel glossaryWindowModelNew)
			{
				if (glossaryWindowModelNew.GlossaryEntries is System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged)
				{
					AttachToItems(glossaryWindowModelNew.GlossaryEntries.OfType<System.ComponentModel.INotifyPropertyChanged>());
					notifyCollectionChanged.CollectionChanged += Collection_CollectionChanged;
				}
			}
		}

		private void DetachFromItems(IEnumerable<System.ComponentModel.INotifyPropertyChanged> items)
		{
			foreach (var item in items)
			{
				item.PropertyChanged -= GlossaryEntry_PropertyChanged;
			}
		}

		private void AttachToItems(IEnumerable<System.ComponentModel.INotifyPropertyChanged> items)
		{
			foreach (var item in items)
			{
				item.PropertyChanged += GlossaryEntry_PropertyChanged;
			}
		}

		private void GlossaryEntry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only Name changes matter here, because Refresh re-runs the current filter, so a
			// renamed entry can appear or vanish from the list.
			if (e.PropertyName != nameof(GlossaryEntryViewModel.Name))
			{
				return;
			}

			// No refresh happens unless ItemsSource is a CollectionView, as set by TitleSearch
			// from the default view.
			if (GlossaryEntryListBox.ItemsSource is CollectionView collectionView)
			{
				GlossaryEntryListBox.BeginInit();
				collectionView.Refresh();
				GlossaryEntryListBox.EndInit();
			}
		}

		private void Collection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Replace notifications carry both lists, so the outgoing entry is detached and the
			// incoming one attached.
			if (e.OldItems is not null)
			{
				DetachFromItems(e.OldItems.OfType<System.ComponentModel.INotifyPropertyChanged>());
			}

			if (e.NewItems is not null)
			{
				AttachToItems(e.NewItems.OfType<System.ComponentModel.INotifyPropertyChanged>());
			}
		}

		private void SearchTextBoxTextChanged(object sender, TextChangedEventArgs e)
		{
			// Stop followed by Start restarts the countdown. Typing "abc" with 100 ms between keys
			// filters once, 250 ms after the "c".
			_dispatcherTimerToFilterListBox.Stop();
			_dispatcherTimerToFilterListBox.Start();
		}

		private void DispatcherTimerToFilterListBoxTick(object sender, EventArgs e)
		{
			TitleSearch(SearchTextBox.Text, GlossaryEntryListBox);
		}

		private void TitleSearch(string input, ListBox listBox)
		{
			var collectionView = CollectionViewSource.GetDefaultView(listBox.ItemsSource);
			
			if (input != "")
			{
				// Example: "tax rate" splits into "tax" and "rate". An entry stays only if each
				// word occurs, ignoring case, in its Name or in its plain-text description. Empty
				// pieces from repeated spaces are skipped, and items that are not
				// GlossaryEntryViewModel are hidden.
				collectionView.Filter = item =>
				{
					if (item is not GlossaryEntryViewModel glossaryEntryViewModel)
					{
						return false;
					}

					var splitStrings = input.Split(' ');
					foreach (string s in splitStrings)
					{
						if (s != "" &&
							glossaryEntryViewModel.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) < 0 &&
						    glossaryEntryViewModel.GlossaryEntryDescriptionAsPlainText.IndexOf(s, StringComparison.OrdinalIgnoreCase) < 0)
						{
							return false;
						}
					}

					return true;
				};
			}
			else
			{
				// An empty search removes the filter and shows every item. A search of only spaces
				// leaves a filter that still passes every GlossaryEntryViewModel.
				collectionView.Filter = null;
			}

			listBox.ItemsSource = collectionView;

			// Stopping here keeps the timer from re-filtering every 250 ms until the next
			// keystroke.
			_dispatcherTimerToFilterListBox.Stop();
		}

		private void ClearSearchFieldButtonClick(object sender, RoutedEventArgs e)
		{
			SearchTextBox.Text = string.Empty;
		}

		private void GlossaryControl_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Tab)
			{
				return;
			}

			// Tab key should only apply to a textbox that are dedicated for the purpose, for editing glossary entry description.
			if (e.OriginalSource is RichTextBox)
			{
				return;
			}

			// Tab key is preserved for use inside a rich text box that contains the focused element.
			if (UiHelper.FindVisualAncestor<RichTextBox, GlossaryUserControl>(e.OriginalSource as DependencyObject) is not null)
			{
				return;
			}

			// A Tab arising outside a rich text box is marked handled during the preview pass, so
			// it never reaches normal key handling such as focus navigation.
			e.Handled = true;
		}
	}
}
