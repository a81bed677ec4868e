/*
 * Code-behind for the form designer resources. It keeps a state combo box's selection matched, by
 * enum key, to the value of the view model's SelectedValue property. It also tracks on the view
 * model's IsControlLoaded flag whether the combo box is loaded around item changes. Finally, it
 * applies an initial first-column sort to relationship and checked-list list views.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
	/// <summary>
	/// Interaction logic for FormDesignerResources.xaml
	/// </summary>
	public partial class FormDesignerResources
	{
		public FormDesignerResources()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// On load, the handler first falls back to the first item when nothing is selected and
		/// marks the view model loaded. It then selects the item whose Key equals the key of the
		/// SelectedValue value, so a match overrides the fallback index 0.
		/// </summary>
		private void StateComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
			{
				return;
			}

			if (comboBox.SelectedIndex == -1)
			{
				comboBox.SelectedIndex = 0;
			}

			FormControlComboBoxViewModel comboViewModel = comboBox.DataContext as FormControlComboBoxViewModel;
			if (comboViewModel == null)
			{
				return;
			}

			comboViewModel.IsControlLoaded = true;

			QueryEnumPropertyValueViewModel enumValue = null;
			// The code allows this lookup to yield null and then skips the key search, keeping
			// whatever selection is already set.
			PropertySourceValueViewModel queryEnumPropertyValue = comboViewModel.Properties["SelectedValue"];
			if (queryEnumPropertyValue != null)
			{
				enumValue = queryEnumPropertyValue.Value as QueryEnumPropertyValueViewModel;
			}

			if (queryEnumPropertyValue != null && enumValue != null)
			{
				//find element with exactly this key
				QueryEnumPropertyValueViewModel selectedValue = comboBox.Items.Cast<QueryEnumPropertyValueViewModel>().FirstOrDefault(value => value.Key == enumValue.Key);

				// If no item carries the same key, the current selection stays, for example the
				// index 0 set above.
				if (selectedValue != null)
				{
					int index = comboBox.Items.IndexOf(selectedValue);
					comboBox.SelectedIndex = index;
				}
			}
		}

		/// <summary>
		/// This handler acts only when the selection has become empty (SelectedIndex -1). It then
		/// restores the item matching the SelectedValue key with the same lookup as the Loaded
		/// handler.
		/// </summary>
		private void StateComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null || comboBox.SelectedIndex != -1)
			{
				return;
			}

			FormControlComboBoxViewModel comboViewModel = comboBox.DataContext as FormControlComboBoxViewModel;
			if (comboViewModel == null)
			{
				return;
			}

			QueryEnumPropertyValueViewModel enumValue = null;
			PropertySourceValueViewModel queryEnumPropertyValue = comboViewModel.Properties["SelectedValue"];
			if (queryEnumPropertyValue != null)
			{
				enumValue = queryEnumPropertyValue.Value as QueryEnumPropertyValueViewModel;
			}

			if (queryEnumPropertyValue != null && enumValue != null)
			{
				//find element with exactly this key
				QueryEnumPropertyValueViewModel selectedValue = comboBox.Items.Cast<QueryEnumPropertyValueViewModel>().FirstOrDefault(value => value.Key == enumValue.Key);

				if (selectedValue != null)
				{
					int index = comboBox.Items.IndexOf(selectedValue);
					comboBox.SelectedIndex = index;
				}
			}
		}

		/// <summary>
		/// The pre and post handlers bracket an item update. IsControlLoaded is cleared before the
		/// items change and afterwards set to the combo box's actual IsLoaded state, so the flag
		/// stays false if the control is not loaded.
		/// </summary>
		private void StateComboBox_OnPreItemsChanged(object sender, EventArgs e)
		{
			var comboBox = sender as ComboBox;
			var comboViewModel = comboBox?.DataContext as FormControlComboBoxViewModel;

			if (comboViewModel == null)
			{
				return;
			}

			comboViewModel.IsControlLoaded = false;
		}

		private void StateComboBox_OnPostItemsChanged(object sender, EventArgs e)
		{
			var comboBox = sender as ComboBox;
			var comboViewModel = comboBox?.DataContext as FormControlComboBoxViewModel;
			if (comboViewModel == null)
			{
				return;
			}

			comboViewModel.IsControlLoaded = comboBox.IsLoaded;
		}

		private void FormControlReferences_OnInitialized(object sender, EventArgs e)
		{
			var listView = sender as ListView;
			if (listView == null)
			{
				return;
			}

			var refViewModel = listView.DataContext as FormControlReferencesViewModel;
			// The first-column sort is applied only when the view model asks for sorting by name;
			// any other sorting kind leaves the list in the order supplied.
			if (refViewModel == null || refViewModel.Sorting != RelationshipSortingKind.Name)
			{
				return;
			}

			listView.SetInitialSortOnFirstColumn();
		}

		private void FormControlReferringElements_OnInitialized(object sender, EventArgs e)
		{
			var listView = sender as ListView;
			if (listView == null)
			{
				return;
			}

			var refViewModel = listView.DataContext as FormControlReferringElementsViewModel;
			if (refViewModel == null || refViewModel.Sorting != RelationshipSortingKind.Name)
			{
				return;
			}

			listView.SetInitialSortOnFirstColumn();
		}

		/// <summary>
		/// Checked list boxes get the first-column sort with no view model check.
		/// </summary>
		private void FormControlCheckedListBox_OnInitialized(object sender, EventArgs e)
		{
			var listView = sender as ListView;
			if (listView == null)
			{
				return;
			}

			listView.SetInitialSortOnFirstColumn();
		}
	}
}
