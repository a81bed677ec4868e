/*
 * Wraps a combo box's items source in ListCollectionViews sorted ascending by the '|'-separated
 * property names in the second value. A plain IList gets one view, and a CompositeCollection gets
 * one view per container. For a plain list with a combo box view model as third value, enum query
 * values are also filtered by the combo's StereoType query property. The converter then subscribes
 * to the view model so that a change of SelectedValue refreshes that filter. The handler per view
 * model and a busy flag live in static state shared by every use of the converter.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class FormControlComboBoxSortingConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Implementation

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			object itemsSource = values[0];
			string sortItems = values[1] as string;
			FormControlComboBoxViewModel comboBox = values.Length > 2 ? values[2] as FormControlComboBoxViewModel : null;

			if (itemsSource == null || itemsSource == Binding.DoNothing)
			{
				return Binding.DoNothing;
			}

			// A null sort string adds no sort descriptions; for example, "Position|Name" sorts by
			// Position, then by Name.
			string[] sortPropertyNames = sortItems != null ? sortItems.Split('|') : new string[0];

			if (itemsSource is CompositeCollection itemsSourceAsCompositeCollection)
			{
				CompositeCollection compositeColl = new CompositeCollection();

				foreach (CollectionContainer cc in itemsSourceAsCompositeCollection)
				{
					// Containers whose collection is not an IList are dropped from the new
					// composite. No filter or SelectedValue handling applies on this path.
					if (cc.Collection is IList list)
					{
						ListCollectionView view = new ListCollectionView(list);

						foreach (string sortBy in sortPropertyNames)
						{
							SortDescription sort = new SortDescription(sortBy, ListSortDirection.Ascending);
							view.SortDescriptions.Add(sort);
						}

						compositeColl.Add(new CollectionContainer() { Collection = view });
					}

				}
				return compositeColl;
			}

			if (!(itemsSource is IList itemsSourceAsList))
			{
				return Binding.DoNothing;
			}

			ListCollectionView collView = new ListCollectionView(itemsSourceAsList);

			foreach (string sortBy in sortPropertyNames)
			{
				SortDescription sort = new SortDescription(sortBy, ListSortDirection.Ascending);
				collView.SortDescriptions.Add(sort);
			}

			if (comboBox != null)
			{
				// The handler from an earlier conversion for the same view model is detached
				// first, so each view model keeps at most one subscription, and it points at the
				// latest view.
				if (refreshHandlers.TryGetValue(comboBox, out PropertyChangedEventHandler oldHandler))
				{
					comboBox.PropertyChanged -= oldHandler;
					refreshHandlers.Remove(comboBox);
				}

				PropertyChangedEventHandler handler = (sender, e) =>
				{
					if (IsTargetPropertyChanged(e))
					{
						TransferSelectedValueAfterRefresh(collView, comboBox);
					}
				};
				comboBox.PropertyChanged += handler;
				refreshHandlers.Add(comboBox, handler);
			}

			// Items other than QueryEnumPropertyValueViewModel always pass. Every item also passes
			// when no combo box was given or when the StereoType query property has no selected
			// value.
			collView.Filter = item =>
			{
				if (!(item is QueryEnumPropertyValueViewModel queryEnumPropValViewModel) || comboBox == null)
				{
					return true;
				}

				QueriedProperty styleQueriedProperty =
					comboBox.QueriedProperties.FirstOrDefault(prop => prop.PropertyName == "StereoType");

				if (!(styleQueriedProperty.QueryProperty is QueryEnumPropertyViewModel stereoTypeQueryProp) ||
					stereoTypeQueryProp.SelectedValue == null)
				{
					return true;
				}

				return queryEnumPropValViewModel.IsAvailableInContext(stereoTypeQueryProp.SelectedValue.AvailableInStereoTypeId);
			};

			return collView;
		}

		private bool IsTargetPropertyChanged(PropertyChangedEventArgs args)
		{
			return args.PropertyName == nameof(FormControlComboBoxViewModel.SelectedValue) && !busyHandlingChangedEvent;
		}

		/// <summary>
		/// The selection is saved before Refresh and written back afterwards. The busy flag makes
		/// IsTargetPropertyChanged ignore that write-back, so it does not start another refresh.
		/// </summary>
		private void TransferSelectedValueAfterRefresh(ListCollectionView collView, FormControlComboBoxViewModel combo)
		{
			busyHandlingChangedEvent = true;
			object selectedValue = combo.SelectedValue;
			collView.Refresh();
			combo.SelectedValue = selectedValue;
			busyHandlingChangedEvent = false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#region Static Members

		public static FormControlComboBoxSortingConverter Instance = new FormControlComboBoxSortingConverter();

		#endregion

		#region Private Members

		/// <summary>
		/// The flag is static, so while one refresh runs, SelectedValue changes on every combo box
		/// are ignored.
		/// </summary>
		private static bool busyHandlingChangedEvent = false;

		/// <summary>
		/// The refresh handler currently subscribed on each combo box view model.
		/// </summary>
		private static readonly ConditionalWeakTable<FormControlComboBoxViewModel, PropertyChangedEventHandler> refreshHandlers =
			new ConditionalWeakTable<FormControlComboBoxViewModel, PropertyChangedEventHandler>();

		#endregion
	}
}
