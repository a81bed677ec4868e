/*
 * A CollectionViewSource that refreshes its view when an item property that is used by a sort or
 * group description changes, provided live sorting or grouping was requested. When the source
 * changes, it drops its handlers from the old collection and its items, then attaches them to the
 * new ones. After that, Add, Remove and Replace notifications keep the item subscriptions in step.
 * Each matching property change calls View.Refresh, which rebuilds the whole view rather than
 * moving a single item.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	public class CollectionViewSourceWithLiveRefresh : CollectionViewSource
	{
		public static readonly DependencyProperty IsLiveGroupingRequestedProperty = DependencyProperty.Register("IsLiveGroupingRequested", typeof(bool), 
			typeof(CollectionViewSourceWithLiveRefresh), new PropertyMetadata(false));

		public static readonly DependencyProperty IsLiveSortingRequestedProperty = DependencyProperty.Register("IsLiveSortingRequested", typeof(bool), 
			typeof(CollectionViewSourceWithLiveRefresh), new PropertyMetadata(false));

		public bool IsLiveGroupingRequested
		{
			get => (bool) GetValue(IsLiveGroupingRequestedProperty);
			set => SetValue(IsLiveGroupingRequestedProperty, value);
		}

		public bool IsLiveSortingRequested
		{
			get => (bool) GetValue(IsLiveSortingRequestedProperty);
			set => SetValue(IsLiveSortingRequestedProperty, value);
		}

		protected override void OnSourceChanged(object oldSource, object newSource) 
		{
			base.OnSourceChanged(oldSource, newSource);
			// The old source is unhooked before the new one is hooked, so items that were removed
			// stop triggering refreshes.
			UnHookCollectionChangedFromSource(oldSource);
			HookUpCollectionChanged();
		}

		private void UnHookCollectionChangedFromSource(object oldSource) 
		{
			if (oldSource == null)
				return;

			if (oldSource is INotifyCollectionChanged source)
				source.CollectionChanged -= SourceCollection_CollectionChanged;

			// This matches only sources whose static element type implements
			// INotifyPropertyChanged, through covariance; other item types are never subscribed.
			if (oldSource is System.Collections.Generic.IEnumerable<INotifyPropertyChanged> oldItems)
				foreach (INotifyPropertyChanged oldItem in oldItems)
					oldItem.PropertyChanged -= NotifyPropertyChanged_PropertyChanged;
		}

		private void HookUpCollectionChanged()
		{
			if (Source is INotifyCollectionChanged source)
				source.CollectionChanged += SourceCollection_CollectionChanged;

			if (!(Source is System.Collections.Generic.IEnumerable<INotifyPropertyChanged> sources))
				return;

			foreach (INotifyPropertyChanged notifyPropertyChanged in sources)
				notifyPropertyChanged.PropertyChanged += NotifyPropertyChanged_PropertyChanged;
		}

		private void NotifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Short-circuits, so a change that matches a sort description skips the grouping check
			// and the view is refreshed once.
			if (!PerformLiveSort(e) && !PerformLiveGrouping(e))
				return;

			View.Refresh();
		}

		/// <summary>
		/// Only Add, Remove and Replace change item subscriptions. Other actions leave the existing handlers
		/// as they are.
		/// </summary>
		private void SourceCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (INotifyPropertyChanged newItem in e.NewItems.OfType<INotifyPropertyChanged>())
						newItem.PropertyChanged += NotifyPropertyChanged_PropertyChanged;
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (INotifyPropertyChanged oldItem in e.OldItems.OfType<INotifyPropertyChanged>())
						oldItem.PropertyChanged -= NotifyPropertyChanged_PropertyChanged;
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (INotifyPropertyChanged oldItem in e.OldItems.OfType<INotifyPropertyChanged>())
						oldItem.PropertyChanged -= NotifyPropertyChanged_PropertyChanged;
					foreach (INotifyPropertyChanged newItem in e.NewItems.OfType<INotifyPropertyChanged>())
						newItem.PropertyChanged += NotifyPropertyChanged_PropertyChanged;
					break;
			}
		}

		private bool PerformLiveSort(PropertyChangedEventArgs e)
		{
			if (!IsLiveSortingRequested || SortDescriptions == null)
				return false;

			// string.Equals compares ordinally, so a name differing only in case does not match.
			return SortDescriptions.Any(s => string.Equals(s.PropertyName, e.PropertyName));
		}

		private bool PerformLiveGrouping(PropertyChangedEventArgs e)
		{
			if (!IsLiveGroupingRequested || GroupDescriptions == null)
				return false;

			// Only PropertyGroupDescription entries have a property name to compare; other group
			// description types never trigger a refresh.
			return GroupDescriptions.OfType<PropertyGroupDescription>().Any(s => string.Equals(s.PropertyName, e.PropertyName));
		}
	}
}
