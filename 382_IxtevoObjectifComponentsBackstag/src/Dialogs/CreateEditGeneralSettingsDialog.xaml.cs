/*
 * Code-behind for a general settings dialog that edits working types, geographical regions and
 * yearly holidays, imports holidays from iCalendar files, and starts similarity and LLM service
 * operations. List-box handlers turn a click or a selection into the selected view model, and put
 * a blank-named EditableTextBlock into edit mode so a new entry can be named at once. Two
 * collection filters split the working types into the iCal-import type and all the others. Service
 * buttons pass the DataContext view model to ViewModelService.ExecuteOperation; one runs in the
 * background and turns a pipe-delimited error message into a localized message box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Controls.Editors;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Infragistics.Windows.DataPresenter;
using Color = System.Windows.Media.Color;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs 
{
	/// <summary>
	/// Interaction logic for CreateEditGeneralSettingsDialog.xaml
	/// </summary>
	public partial class CreateEditGeneralSettingsDialog 
	{
		#region Constructors 

		public CreateEditGeneralSettingsDialog()
		{
			InitializeComponent();
		}
		#endregion

		#region EventHandlers

		/// <summary>
		/// Clicking a working type's transparent button selects its view model in
		/// icWorkingTypeItems; a sender of another type, or a DataContext that is not a
		/// WorkingTypeViewModel, leaves the selection unchanged.
		/// </summary>
		private void TransparentButtonPreviewMouseUpWorkingType(object sender, MouseButtonEventArgs e)
		{
			var button = sender as TransparentButton;

			if (button == null)
				return;

			var workingTypeViewModel = button.DataContext as WorkingTypeViewModel;

			if (workingTypeViewModel != null)
				icWorkingTypeItems.SelectedItem = workingTypeViewModel;
		}

		/// <summary>
		/// The picker's DataContext is either the WorkingTypeViewModel itself or a
		/// ListCollectionView, in which case its CurrentItem is edited; when neither yields a
		/// working type, the change is ignored.
		/// </summary>
		private void cpColorPickerSelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
		{
			var elem = sender as FrameworkElement;

			if (elem == null)
				return;

			var item = elem.DataContext as WorkingTypeViewModel;

			if (item == null)
			{
				var serviceView = elem.DataContext as ListCollectionView;

				if (serviceView == null)
					return;

				item = serviceView.CurrentItem as WorkingTypeViewModel;

				if (item == null)
					return;
			}

			// The converter maps the picked Color back to the Int64 form stored in
			// WorkingTypeViewModel.Color, using the current thread culture.
			item.Color = (Int64)Int64ToColorConverter.Instance.ConvertBack(e.NewColor, typeof(Int64), null, System.Threading.Thread.CurrentThread.CurrentCulture);
		}

		private void btnOKClick(object sender, RoutedEventArgs e)
		{
		   DialogResult = true;
		}

		private void TransparentButtonPreviewMouseUpGeographicalRegion(object sender, MouseButtonEventArgs e)
		{
			var button = sender as TransparentButton;

			if (button == null)
				return;

			var geographicalRegionViewModel = button.DataContext as GeographicalRegionViewModel;

			if (geographicalRegionViewModel != null)
				icGeographicalRegionItems.SelectedItem = geographicalRegionViewModel;
		}

		/// <summary>
		/// A holiday entry is selected only while icGeographicalRegionItems also has a
		/// GeographicalRegionViewModel selected; otherwise the click does nothing.
		/// </summary>
		private void TransparentButtonPreviewMouseUpYearlyHolidays(object sender, MouseButtonEventArgs e)
		{
			var button = sender as TransparentButton;

			if (button == null)
				return;

			var yearlyHolidaysViewModel = button.DataContext as YearlyHolidaysViewModel;
			var geographicalRegionViewModel = icGeographicalRegionItems.SelectedItem as GeographicalRegionViewModel;

			if (yearlyHolidaysViewModel != null && geographicalRegionViewModel != null)
				icYearlyHolidays.SelectedItem = yearlyHolidaysViewModel;
		}

		/// <summary>
		/// Dependency property holding the last .ics path chosen in ImportICSButton; it is copied
		/// to the model before the import command runs.
		/// </summary>
		public string FilePath
		{
			get { return (string) GetValue(FilePathProperty); }
			set { SetValue(FilePathProperty, value); }
		}

		public static readonly DependencyProperty FilePathProperty
			= DependencyProperty.Register("FilePath", typeof(string), typeof(CreateEditGeneralSettingsDialog));

		private void ImportICSButton(object sender, RoutedEventArgs e)
		{
			var button = sender as FrameworkElement;

			if (button == null)
				return;

			var model = DataContext as GeneralSettingsDialogModel;

			if (model == null)
				return;

			// Only .ics files are offered, and RestoreDirectory resets the working directory after
			// the dialog closes.
			var openFileDialog = new OpenFileDialog {RestoreDirectory = true, Filter = @"iCalendar files (*.ics)|*.ics", FilterIndex = 1};

			if (openFileDialog.ShowDialog() == true)
			{
				if (openFileDialog.FileName is null) { return; }
				FilePath = openFileDialog.FileName;
				if (string.IsNullOrWhiteSpace(FilePath))
					return;
				// The path is stored on the model before the command executes, since the command
				// is handed the model and the sender, not the path.
				model.FilePath = FilePath;
				new GeneralSettingsDialogSelectYearlyHolidaysFromICalCommand().Execute(model, sender);
			}
		}

		/// <summary>
		/// Filter for the general working type list: it hides the entry named "ICalHolidaysImport"
		/// and keeps every other working type, while items that are not a WorkingTypeViewModel keep
		/// FilterEventArgs' default Accepted value of true.
		/// </summary>
		private void AllAvailableSortedWorkingTypesFilter(object sender, FilterEventArgs e)
		{
			var workingTypeViewModelItem = e.Item as WorkingTypeViewModel;

			if (workingTypeViewModelItem == null)
				return;

			if (workingTypeViewModelItem.Name == "ICalHolidaysImport")
				e.Accepted = false;
			else
				e.Accepted = true;
		}

		/// <summary>
		/// Mirror of AllAvailableSortedWorkingTypesFilter that accepts only the
		/// "ICalHolidaysImport" working type, so the two filters split the same source between two
		/// views.
		/// </summary>
		private void ICalWorkingTypeFilter(object sender, FilterEventArgs e)
		{
			var workingTypeViewModelItem = e.Item as WorkingTypeViewModel;

			if (workingTypeViewModelItem == null)
				return;

			if (workingTypeViewModelItem.Name == "ICalHolidaysImport")
				e.Accepted = true;
			else
				e.Accepted = false;
		}

		/// <summary>
		/// Skips events where the selection was cleared, so no name lookup runs without a selected
		/// item.
		/// </summary>
		private void IcWorkingTypeItemsOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if ((sender as ListBox)?.SelectedItem == null)
				return;

			ListBoxItemsOnSelectionChanged(sender, "WorkingName");
		}

		private void IcGeographicalRegionItemsOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if ((sender as ListBox)?.SelectedItem == null)
				return;

			ListBoxItemsOnSelectionChanged(sender, "RegionName");
		
		}

		/// <summary>
		/// Finds the generated ListBoxItem for the selected item, locates the EditableTextBlock
		/// named itemName inside it, and starts editing when its text is empty or whitespace, for
		/// example a freshly added entry that has no name yet.
		/// </summary>
		private void ListBoxItemsOnSelectionChanged(object sender, string itemName)
		{
			if (string.IsNullOrEmpty(itemName))
				return;

			var listBox = sender as ListBox;
			if (listBox == null)
				return;

			var selectedItem = listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem);

			// The container is null when no ListBoxItem has been generated for the item, so the
			// handler stops there.
			if (selectedItem == null)
				return;

			var selectedItemName = UiHelper.FindVisualChildByName<EditableTextBlock>(selectedItem, itemName);
			if (selectedItemName == null)
				return;

			if (string.IsNullOrEmpty(selectedItemName.Text) || string.IsNullOrWhiteSpace(selectedItemName.Text))
				selectedItemName.BringIntoEditMode();
		}
		private void IcWorkingTypeItemsOnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			OnListBoxPreviewkeyDown(sender, e, "WorkingName");

		}

		private void IcGeographicalRegionItemsOnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			OnListBoxPreviewkeyDown(sender, e, "RegionName");
		}

		/// <summary>
		/// F2 starts editing the selected entry's name regardless of its current text; all other
		/// keys pass through untouched.
		/// </summary>
		private void OnListBoxPreviewkeyDown(object sender, KeyEventArgs e, string itemName)
		{
			var listBox = sender as ListBox;
			if (listBox == null)
				return;

			if (e.Key == Key.F2)
			{
				var selectedItem = listBox.ItemContainerGenerator.ContainerFromItem(listBox.SelectedItem);
				if (selectedItem == null)
					return;

				var selectedItemName = UiHelper.FindVisualChildByName<EditableTextBlock>(selectedItem, itemName);
				if (selectedItemName == null)
					return;
				selectedItemName.BringIntoEditMode();

			}
		}

		private void WorkingNameOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			EditableTextBlockOnPreviewMouseDown(sender);
		}

		private void RegionNameOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			EditableTextBlockOnPreviewMouseDown(sender);
		}

		/// <summary>
		/// When an empty name box is already in edit mode, a mouse press selects its parent
		/// ListBoxItem, so the list selection follows the entry being edited.
		/// </summary>
		private void EditableTextBlockOnPreviewMouseDown(object sender)
		{
			if (!(sender is EditableTextBlock sendingBox)) return;

			if (((string.IsNullOrEmpty(sendingBox.Text) || string.IsNullOrWhiteSpace(sendingBox.Text)) && sendingBox.IsEditing))
			{
				var listItem = UiHelper.TryFindParent<ListBoxItem>(sendingBox);
				if (listItem != null)
					listItem.IsSelected = true;
			}
		}

		/// <summary>
		/// Runs the similarity service's InsertData operation with the dialog's view model as both
		/// arguments and no extra view models.
		/// </summary>
		private void TransmitDataButtonClick(object sender, RoutedEventArgs e)
		{
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.SimilarityService", "InsertData",  this.DataContext as ViewModel, this.DataContext as ViewModel, Enumerable.Empty<ViewModel>(), true, null);
		}

		/// <summary>
		/// Same call as TransmitDataButtonClick, but for the CreateDatabase operation.
		/// </summary>
		private void CreateDatabaseButtonClick(object sender, RoutedEventArgs e)
		{
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.SimilarityService", "CreateDatabase",  this.DataContext as ViewModel, this.DataContext as ViewModel, Enumerable.Empty<ViewModel>(), true, null);
		}

		/// <summary>
		/// Posts a start message, then runs CreateDatabaseAndInsertData on a pool thread; viewModel
		/// is read from DataContext on the calling thread first and captured by the task.
		/// </summary>
		private void CreateAndTransmitButtonClick(object sender, RoutedEventArgs e)
		{
			ViewModel viewModel = this.DataContext as ViewModel;
			OutputProvider.Instance.AddMessage(LocalizationService.Localize("SimilarityService_CreateDatabase_Started"));

			System.Threading.Tasks.Task.Run(() =>
			{
				return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.SimilarityService", "CreateDatabaseAndInsertData",  viewModel, viewModel, Enumerable.Empty<ViewModel>(), false, null);
			}).ContinueWith((task) =>
			{

				// A faulted task or a hidden workspace ends the continuation without any message.
				if (task.IsFaulted)
					return;

				if (ApplicationService.WorkspaceIsVisible == false)
					return;
					
				// A result that is not an ErrorResultViewModel shows nothing; an error's message
				// is parsed as a key, optionally followed by a pipe and a detail.
				var errorResult = task.Result as ErrorResultViewModel;
				
				if (errorResult != null)
				{
					// For example, "KeyA|_MESSAGE_|KeyB|x|y" splits into "KeyA" and
					// "_MESSAGE_|KeyB|x|y"; the marker is removed, KeyB is localized as a format
					// string and filled with "x" and "y", and that text then fills the localized
					// KeyA text.
					string[] errorHint = errorResult.ErrorMessage.Split(new[] { '|' }, 2);
					if (errorHint.Length > 1)
					{
						if (errorHint[1].StartsWith("_MESSAGE_"))
						{
							string[] variableString = errorHint[1].Replace("_MESSAGE_|", string.Empty).Split(new[] { '|' }, 2);
							string argumentString = string.Empty;
							if (variableString.Length > 1 )
							{
								var colonMessage = (string) LocalizationManager.Instance.Localize(variableString[0]);
								var messageVariables = variableString[1].Split('|');
								argumentString = string.Format(colonMessage, messageVariables);
							}
							else
							{
								argumentString = (string) LocalizationManager.Instance.Localize(variableString[0]);
							}		

							MessageBox.Show(string.Format((string)LocalizationManager.Instance.Localize(errorHint[0]),  argumentString), string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
							return;
						}


						// Without the _MESSAGE_ marker, the detail text is inserted unchanged into
						// the localized format of the first key.
						MessageBox.Show(string.Format((string)LocalizationManager.Instance.Localize(errorHint[0]), errorHint[1]), string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
						return;
					}
					// A message without a pipe is treated as a single localization key.
					MessageBox.Show((string)LocalizationManager.Instance.Localize(errorResult.ErrorMessage), string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
				}
				return;
			});
		}

		private void TransmitAuthDataButtonClick(object sender, RoutedEventArgs e)
		{
			try
			{
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.LlmServicesService"
				, "SendConfiguration", this.DataContext as ViewModel, this.DataContext as ViewModel, Enumerable.Empty<ViewModel>(), true, null);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Rejects the whole input chunk if any character is not a digit, so "12a" is dropped
		/// entirely while "12" passes.
		/// </summary>
		private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
		{
            string value = e.Text;
            for (int i = 0; i < value.Length; i++)
            {
                if (!char.IsDigit(value[i]))
                {
                    e.Handled = true;
                    break;
                }
            }
        }

		private void SelectLocalFileClick(object sender, RoutedEventArgs e)
		{
			// The DataContext must be a GeneralSettingsDialogModel here, because the cast throws
			// otherwise.
			var gui = (GeneralSettingsDialogModel)DataContext;
			var openFileDialog = new OpenFileDialog
			{
				RestoreDirectory = true,
				Multiselect = false,
				CheckFileExists = true,
				Filter = @"json files (*.json)|*.json|All files (*.*)|*.*"
			};
			if (openFileDialog.ShowDialog() == true)
			{
				// The whole chosen file is read into LlmServiceAuthFileContent before the file
				// name is stored, and the using block disposes the reader.
				using (var sourceFile = new System.IO.StreamReader(openFileDialog.OpenFile()))
				{
					gui.LlmServiceAuthFileContent = sourceFile.ReadToEnd();
				}
				gui.LlmServiceAuthFileName = openFileDialog.FileName;
			}
		}

		private void ConfigureLlmServiceClick(object sender, RoutedEventArgs e)
		{
		}

		#endregion
	}
}
