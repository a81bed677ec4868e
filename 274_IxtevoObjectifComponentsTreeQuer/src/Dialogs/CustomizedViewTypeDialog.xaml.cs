/*
 * Code-behind for a dialog that edits a customized view type, working on a
 * CustomizedViewTypeDialogModel found through DataContext. Choosing a view type proposes a
 * localized default name. The time scale combo box reads and writes an entry in the model's
 * additional settings extensions, and an icon can be picked from disk. Loading must finish before
 * time scale changes count as edits: OnLoaded sets the stored index first, and only then attaches
 * the handler and raises the flag. While either save command is working, key presses are swallowed
 * and closing is cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Dialogs
{
	public partial class CustomizedViewTypeDialog
	{
		/// <summary>
		/// Default name proposed by the last view type selection; it lets OnViewTypeChanged tell an
		/// untouched proposed name from one the user typed.
		/// </summary>
		private string _prevDefaultViewName;
		/// <summary>
		/// Stays false until OnLoaded has set the stored time scale index, so that setup does not
		/// mark the model dirty.
		/// </summary>
		private bool _onLoadedFinished = false;

		public CustomizedViewTypeDialog()
		{
			InitializeComponent();
		}

		private void OnViewTypeChanged(object sender, SelectionChangedEventArgs e)
		{
			var model = DataContext as CustomizedViewTypeDialogModel;
			if (model == null)
				return;

			var defaultViewName = GetDefaultViewTypeName();

			if (!string.IsNullOrWhiteSpace(defaultViewName))
			{
				// Example: picking type A fills the name with A's default; picking B then replaces
				// it only if the name is blank or still equals A's default, so a name the user
				// typed survives.
				if (string.IsNullOrWhiteSpace(model.Name)
				    || model.Name == _prevDefaultViewName)
				{
					model.Name = defaultViewName;
				}
			}

			// Updated even when the new default is empty, so a later selection compares against
			// the latest proposal.
			_prevDefaultViewName = defaultViewName;
		}

		private string GetDefaultViewTypeName()
		{
			var selectedViewType = ViewType.SelectedItem as ViewTypeViewModel;
			if (selectedViewType == null)
				return string.Empty;
			// Localizes the type's fully qualified name with the dialog's key prefix under the
			// current UI culture.
			return (string)LocalizationConverter.Instance.Convert(selectedViewType.FullyQualifiedName, typeof(string), "CustomizedViewDialog_", System.Globalization.CultureInfo.CurrentCulture);
		}

		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if ((SaveAndNewButton.Command as ViewCommand).IsWorking || (SaveButton.Command as ViewCommand).IsWorking)
			{
				e.Handled = true;
			}
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
				return;

			if ((SaveAndNewButton.Command as ViewCommand).IsWorking || (SaveButton.Command as ViewCommand).IsWorking)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// This filter and IsTargetFilter split one context collection into source and target
		/// views; items that are not context view models are rejected by both.
		/// </summary>
		private void IsSourceFilter(object sender, FilterEventArgs e)
		{
			var filteredItem = e.Item as CustomizedViewTypeContextViewModel;

			if (filteredItem != null
				&& filteredItem.IsSource)
			{
				e.Accepted = true;
				return;
			}

			e.Accepted = false;
		}

		private void IsTargetFilter(object sender, FilterEventArgs e)
		{
			var filteredItem = e.Item as CustomizedViewTypeContextViewModel;

			if (filteredItem != null
				&& !filteredItem.IsSource)
			{
				e.Accepted = true;
				return;
			}

			e.Accepted = false;
		}

		private void TimeScaleUnit_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!_onLoadedFinished)
				return;

			var comboBox = sender as ComboBox;
			if (comboBox == null)
				return;

			var model = DataContext as CustomizedViewTypeDialogModel;
			if (model == null)
				return;

			model.IsDirty = true;

			// The index is stored as text, e.g. 3 becomes "3", which OnLoaded parses back the next
			// time the dialog opens.
			if (model.AdditionalSettingsDeserialized.Extensions.ContainsKey("TimeScaleUnit"))
				model.AdditionalSettingsDeserialized.Extensions["TimeScaleUnit"] = comboBox.SelectedIndex.ToString();
			else
				model.AdditionalSettingsDeserialized.Extensions.Add("TimeScaleUnit", comboBox.SelectedIndex.ToString());
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			_onLoadedFinished = false;
			if (!(sender is Grid))
				return;
			var model = DataContext as CustomizedViewTypeDialogModel;
			if (model == null)
				return;

			int index;
			string timeScaleUntitString;

			if (model.AdditionalSettingsDeserialized.Extensions.TryGetValue("TimeScaleUnit", out timeScaleUntitString) && int.TryParse(timeScaleUntitString, out index) && Enum.IsDefined(typeof(TimeScaleUnit), index))
			{
			}
			else
			{
				// Used when the extension is missing, is not an integer, or is not a defined
				// TimeScaleUnit value.
				index = 2;
			}

			if (cbTimeScaleUnit != null)
			{
				cbTimeScaleUnit.SelectedIndex = index;
			}

			cbTimeScaleUnit.SelectionChanged += TimeScaleUnit_OnSelectionChanged;
			_onLoadedFinished = true;
		}



		private void IconClick(object sender, RoutedEventArgs e)
		{
			var dlg = new OpenFileDialog
				{
					InitialDirectory = ApplicationService.GetComamndIconsPath(),
					RestoreDirectory = true,
					Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif"
				};


			var result = dlg.ShowDialog();

			// A cancelled or dismissed file dialog leaves the model untouched.
			if (!result.GetValueOrDefault())
				return;


			var model = DataContext as CustomizedViewTypeDialogModel;
			if (model == null)
				return;

			// The chosen image is resized to 100 by 100; a null result keeps the current icon.
			var icon = ImageService.ReadAndResizeImage(dlg.FileName, 100, 100);


			if (icon != null)
				model.Icon = icon;
		}
	}
}
