/*
 * Event handlers behind the form designer properties pane's resource dictionary connect each value
 * editor to its property view model and report edits. Loaded handlers use RedirectValueBindings to
 * rebind an editor's value property. The target depends on the named ContentControl container
 * (conditions default, binding default, value to set or value to compare) the editor sits in.
 * String boxes also get regex filters that depend on the type of the bound query property. Edit,
 * key, focus-loss and click handlers first write the value into the view model. They then call
 * UpdateSelectedPropertySources, which walks item, optional subgroup, group and presenter, and
 * calls ChangeSelectedControlProperties. Combo boxes and date editors that depend on the culture
 * sit in two shared lists, served by a single CultureChanged subscription.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using Infragistics.Windows.Editors;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Behaviors;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using UiControls = Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
	public partial class FormDesignerPropertiesPaneResources : ResourceDictionary
	{
		#region subgroups

		private void SubGroupExpander_Loaded(object sender, RoutedEventArgs e)
		{
		}

		#endregion

		#region string properties

		private void StringProperty_TextBox_Loaded(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox == null)
				return;

			var dataContext = textBox.DataContext;
			var viewModel = dataContext as FormDesignerPropertiesItemViewModel;
			// When the item has a binding default value set, the box gets the snippet context
			// menu. Stereotype and entity ids are bound one-way from TopMostViewModel, so the menu
			// follows the designer's current context.
			if (viewModel != null && viewModel.IsBindingDefaultValueSet)
			{
				BindingHelper.SetBinding(textBox, TextBoxSnippetContextMenuAttachedBehavior.ContextStereoTypeIdProperty, "TopMostViewModel.ContextStereoTypeId", BindingMode.OneWay);
				BindingHelper.SetBinding(textBox, TextBoxSnippetContextMenuAttachedBehavior.ContextEntityIdProperty, "TopMostViewModel.EntityId", BindingMode.OneWay);
				textBox.SetValue(TextBoxSnippetContextMenuAttachedBehavior.InsertTextSnippetNameProperty, true);
				textBox.SetValue(TextBoxSnippetContextMenuAttachedBehavior.IsActiveProperty, true);
			}	
			else
			{
				// Otherwise the DataContext may itself be an element, and then the real context is
				// that element's DataContext. viewModel is read again from it and can become null
				// here.
				var parentElement = textBox.DataContext as FrameworkElement;
				if (parentElement != null)
				{
					dataContext = parentElement.DataContext;
					viewModel = dataContext as FormDesignerPropertiesItemViewModel;
				}
			}

			// The redirect uses the box's own DataContext, not the resolved one. It only replaces
			// the Text binding when the box sits inside one of the named value containers.
			RedirectValueBindings(textBox, TextBox.TextProperty, BindingMode.TwoWay);

			// Localization and condition rows carry their own view models. The item that owns them
			// is their ParentViewModel, and that item is what the behaviors and the focusing below
			// need.
			if (dataContext is LocalizationViewModel)
			{
				var localizationViewModel = (LocalizationViewModel)dataContext;
				viewModel = localizationViewModel.ParentViewModel as FormDesignerPropertiesItemViewModel;
			}
			else if (dataContext is ConditionViewModel)
			{
				var conditionViewModel = (ConditionViewModel)dataContext;
				viewModel = conditionViewModel.ParentViewModel as FormDesignerPropertiesItemViewModel;
			}

			// Called even when viewModel is null, in which case SetTextBoxBehaviors changes
			// nothing.
			SetTextBoxBehaviors(textBox, viewModel);

			if (viewModel == null)
				return;

			// The handler keeps the box in step with its item: a newly created control runs the
			// default-property focus again, and a change of bound property selects the numeric or
			// text behaviors again.
			viewModel.PropertyChanged += (sender2, e2) =>
											 {
												 if (e2.PropertyName == "IsNewlyCreatedControl")
												 {
													 FocusTextBoxIfDefaultProperty(viewModel, textBox);
												 }
												 else if (e2.PropertyName == "BoundPropertyName")
												 {
													 SetTextBoxBehaviors(textBox, viewModel);
												 }
											 };

			// Initial focus for the case where the item is already the default property when the
			// box loads.
			FocusTextBoxIfDefaultProperty(viewModel, textBox);
		}

		// initialization of behaviors, called on various conditions
		private static void SetTextBoxBehaviors(TextBox textBox, FormDesignerPropertiesItemViewModel viewModel)
		{
			// Nothing happens unless the box has a behavior collection, a view model exists and
			// the item reports IsDefaultableBoundProperty.
			BehaviorCollection behaviorCollection = Interaction.GetBehaviors(textBox);

			if (behaviorCollection != null && viewModel != null && viewModel.IsDefaultableBoundProperty)
			{
				// First the box is reset to plain text mode: left aligned, unconverted two-way
				// binding, snippet menu on, and regex filters from an earlier bound property
				// removed. The numeric cases below override this, so a switch from a numeric to a
				// text property leaves no filter behind.
				textBox.TextAlignment = TextAlignment.Left;
				RedirectValueBindings(textBox, TextBox.TextProperty, BindingMode.TwoWay);
				textBox.SetValue(TextBoxSnippetContextMenuAttachedBehavior.IsActiveProperty, true);

				// ToList iterates a snapshot because behaviors are removed from the collection
				// inside the loop.
				foreach (Behavior behavior in behaviorCollection.ToList())
				{
					if (behavior is FormRegExFilterTextBoxBehavior)
					{
						behaviorCollection.Remove(behavior);
					}
				}

				// link output of select query to default property
				var formDesignerWindowModel = viewModel.TopMostViewModel as FormDesignerWindowModel;

				// Looks up the bound property by name in the designer window's select-property
				// dialog. The result is null when there is no designer window, no dialog or no
				// bound name, and the box then stays in text mode.
				var formPropertyOnSelectQuery =
					formDesignerWindowModel != null &&
					formDesignerWindowModel.FormSelectPropertyDialog != null &&
					!string.IsNullOrEmpty(viewModel.BoundPropertyName) ?
					formDesignerWindowModel.FormSelectPropertyDialog.FormProperties.FirstOrDefault(
					(prop) => prop.PropertyName == viewModel.BoundPropertyName) : null;

				if (formPropertyOnSelectQuery != null)
				{
					// Only these type names switch the box to numeric input; any other type keeps
					// the text setup made above.
					switch (formPropertyOnSelectQuery.PropertyType)
					{
						// Integer types: the pattern allows an optional leading minus followed by
						// digits only, so "-42" passes while "4.2" or "1e3" fail. The binding
						// converts through FormDialogStringConverter with int as parameter, the
						// text is right aligned and the snippet menu is turned off.
						case "Int32":
						case "Int64":
						case "PTT_NUMERICPROPERTY":

							// filter to enter integer only
							behaviorCollection.Add(new FormRegExFilterTextBoxBehavior
													   {
														   FilterRegularExpression = @"^\-?[0-9]*$",
														   MatchWholeText = true,
														   Maximum = int.MaxValue,
														   Minimum = int.MinValue,
														   ValidationFailedMessageKey = @"RegExFilterTextBoxBehavior_ValidationMessage_OnlyInteger"
													   });

							textBox.TextAlignment = TextAlignment.Right;
							RedirectValueBindings(textBox, TextBox.TextProperty, BindingMode.TwoWay, FormDialogStringConverter.Instance, typeof(int));
							textBox.SetValue(TextBoxSnippetContextMenuAttachedBehavior.IsActiveProperty, false);

							break;

						// Floating types: the current culture's decimal separator is escaped into
						// the pattern. With a comma it reads ^\-?[0-9]*\,?[0-9]*$, which accepts
						// "-12,5" or ",5" but rejects "12.5". Conversion uses double as the
						// converter parameter.
						case "Single":
						case "Double":
						case "PTT_DOUBLEPROPERTY":

							// filter to enter integer or decimal value
							behaviorCollection.Add(new FormRegExFilterTextBoxBehavior
													   {
														   FilterRegularExpression = string.Format(@"^\-?[0-9]*\{0}?[0-9]*$", LocalizationManager.Instance.CurrentCulture.NumberFormat.NumberDecimalSeparator),
														   MatchWholeText = true,
														   Maximum = double.MaxValue,
														   Minimum = double.MinValue,
														   ValidationFailedMessageKey = @"RegExFilterTextBoxBehavior_ValidationMessage_OnlyNumeric"
													   });

							textBox.TextAlignment = TextAlignment.Right;
							RedirectValueBindings(textBox, TextBox.TextProperty, BindingMode.TwoWay, FormDialogStringConverter.Instance, typeof(double));
							textBox.SetValue(TextBoxSnippetContextMenuAttachedBehavior.IsActiveProperty, false);

							break;
					}
				}
			}
		}

		private void StringProperty_LinkControl_Loaded(object sender, RoutedEventArgs e)
		{
			FormLink linkControl = sender as FormLink;
			if (linkControl == null)
				return;

			// The link's Link property is redirected like the other editors. The text box inside
			// the link is then wired to the same handlers as a plain string box.
			RedirectValueBindings(linkControl, FormLink.LinkProperty, BindingMode.TwoWay);

			// FindChild returns the first ExtendedTextBox under the link; if none is found, no
			// handlers are attached.
			ExtendedTextBox textBox = UiHelper.FindChild<ExtendedTextBox>(linkControl);
			if (textBox == null)
				return;

			// The tag lets StringProperty_TextBox_TextChanged accept this box, because boxes
			// tagged with any other value are skipped there.
			textBox.Tag = "StringTextBox";

			// Each handler is removed before it is added, so a repeated Loaded of the link never
			// attaches it twice.
			textBox.Loaded -= StringProperty_TextBox_Loaded;
			textBox.Loaded += StringProperty_TextBox_Loaded;

			textBox.KeyDown -= StringProperty_TextBox_KeyDown;
			textBox.KeyDown += StringProperty_TextBox_KeyDown;

			textBox.PreviewLostKeyboardFocus -= StringProperty_TextBox_PreviewLostKeyboardFocus;
			textBox.PreviewLostKeyboardFocus += StringProperty_TextBox_PreviewLostKeyboardFocus;

			textBox.TextChanged -= StringProperty_TextBox_TextChanged;
			textBox.TextChanged += StringProperty_TextBox_TextChanged;
		}

		private void StringProperty_RichTextViewer_Loaded(object sender, RoutedEventArgs e)
		{
			UiControls.RichTextViewer.RichTextViewer richTextViewer = sender as UiControls.RichTextViewer.RichTextViewer;
			if (richTextViewer == null)
				return;

			// The viewer's formatted text is redirected two-way like the other string editors.
			RedirectValueBindings(richTextViewer, UiControls.RichTextViewer.RichTextViewer.FormattedTextValueProperty,
								  BindingMode.TwoWay);
		}

		private void StringProperty_RichTextViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			UiControls.RichTextViewer.RichTextViewer richTextViewer = sender as UiControls.RichTextViewer.RichTextViewer;
			if (richTextViewer == null)
				return;

			// Only item view models open the RTF editor; clicks on localization or condition rows
			// do nothing here.
			FormDesignerPropertiesItemViewModel viewModel = richTextViewer.DataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel == null)
				return;

			FormDesignerPropertiesItemViewShowOrEditRtfCommand command =
				new FormDesignerPropertiesItemViewShowOrEditRtfCommand();

			// A new command is created per click, and it must be both visible and executable for
			// this item; otherwise the click is left alone.
			if (!command.IsVisible(viewModel) || !command.CanExecute(viewModel))
				return;

			command.Execute(viewModel, richTextViewer);

			//for display of all necessary elements (label etc.)
			UpdateSelectedPropertySources(richTextViewer);
		}

		// focuses the text box and selects its text if the property is the default property of the frequently used group
		private static void FocusTextBoxIfDefaultProperty(FormDesignerPropertiesItemViewModel viewModel, TextBox textBox)
		{
			// Focus goes only to the default property and only in the frequently used group. A
			// property inside a subgroup first expands that subgroup, even when the group check
			// below then stops, so its box can be shown.
			if (viewModel == null || !viewModel.IsDefaultProperty)
				return;

			var parentGroup = viewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;
			if (parentGroup == null)
			{
				var parentSubGroup = viewModel.ParentViewModel as FormDesignerPropertiesSubGroupViewModel;
				if (parentSubGroup == null)
					return;

				parentSubGroup.IsExpanded = true;

				parentGroup = parentSubGroup.ParentViewModel as FormDesignerPropertiesGroupViewModel;
				if (parentGroup == null)
					return;
			}

			if (!parentGroup.IsFrequentyUsedPropertiesGroup)
				return;

			// SelectAll after Focus lets the first keystroke replace the whole current value.
			textBox.Focus();
			textBox.SelectAll();
		}

		private void StringProperty_TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;

			// Only loaded boxes whose Tag is null or "StringTextBox" push on every keystroke;
			// boxes with another tag commit only on Enter or focus loss.
			if (textBox == null ||
				!textBox.IsLoaded ||
				(textBox.Tag != null && !textBox.Tag.Equals("StringTextBox")))
				return;

			// Reuses the focus-loss path with null arguments. That path still requires keyboard
			// focus, so text changed by a binding update while the box is unfocused is not written
			// back.
			StringProperty_TextBox_PreviewLostKeyboardFocus(sender, null);
		}

		private void StringProperty_TextBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			// The focus check limits the push to the box the user is editing; the TextChanged and
			// KeyDown paths depend on it.
			if (textBox == null || !textBox.IsFocused)
				return;

			// The Text binding is pushed explicitly so the view model holds the new text before
			// the presenter reads it below.
			var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
			if (bindingExpression != null)
				bindingExpression.UpdateSource();

			UpdateSelectedPropertySources(textBox);

			// When the focus loss comes with Enter held down, handling the preview event cancels
			// the focus change and the box keeps focus.
			if (e != null && e.KeyboardDevice.IsKeyDown(Key.Return))
				e.Handled = true;
		}

		private void StringProperty_FormLink_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			FormLink link = sender as FormLink;

			if (link == null)
				return;

			// Same commit as for the text box, but for the Link property and without a focus
			// check, so every preview focus loss routed to the link commits.
			var bindingExpression = link.GetBindingExpression(FormLink.LinkProperty);
			if (bindingExpression != null)
				bindingExpression.UpdateSource();

			UpdateSelectedPropertySources(link);

			if (e != null && e.KeyboardDevice.IsKeyDown(Key.Return))
				e.Handled = true;
		}

		private void BindingComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
				return;

			// The source is refreshed after a culture change, which relists the localized property
			// names. The box leaves the refresh list when it unloads.
			comboBox.Unloaded -= CultureDependentEditor_Unloaded;
			comboBox.Unloaded += CultureDependentEditor_Unloaded;
			// The Contains check keeps a box that loads several times in the list only once.
			if (!_cultureBindingComboBoxes.Contains(comboBox))
				_cultureBindingComboBoxes.Add(comboBox);
			SubscribeCultureChanged();
		}

		/// <summary>
		/// Editors refreshed on a culture change. Both lists share one CultureChanged subscription,
		/// which is dropped only once both lists are empty.
		/// </summary>
		private readonly List<ComboBox> _cultureBindingComboBoxes = new List<ComboBox>();
		private readonly List<XamDateTimeEditor> _cultureDateTimeEditors = new List<XamDateTimeEditor>();

		private void SubscribeCultureChanged()
		{
			// Removing before adding keeps at most one subscription, however many editors load.
			LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
			LocalizationManager.Instance.CultureChanged += LocalizationManager_CultureChanged;
		}

		private void CultureDependentEditor_Unloaded(object sender, RoutedEventArgs e)
		{
			// Each list is tried with the sender cast to its own type; the wrong cast gives null,
			// and removing null from these lists finds nothing.
			_cultureBindingComboBoxes.Remove(sender as ComboBox);
			_cultureDateTimeEditors.Remove(sender as XamDateTimeEditor);
			if (_cultureBindingComboBoxes.Count == 0 && _cultureDateTimeEditors.Count == 0)
				LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
		}

		private void LocalizationManager_CultureChanged(object sender, EventArgs e)
		{
			// ToList iterates a snapshot of the list.
			foreach (var comboBox in _cultureBindingComboBoxes.ToList())
			{
				// update ItemsSource because we changed the localization
				var bindingExpression = BindingOperations.GetBindingExpression(comboBox, ComboBox.ItemsSourceProperty);
				if (bindingExpression != null)
					bindingExpression.UpdateTarget();
			}

			// Date editors take the thread's current culture as their format provider.
			foreach (var dateTimeBox in _cultureDateTimeEditors.ToList())
				dateTimeBox.FormatProvider = System.Threading.Thread.CurrentThread.CurrentCulture;
		}

		private void BindingComboBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;

			if (comboBox == null || !comboBox.IsLoaded)
				return;

			// The selected item is read by index; SelectedIndex is -1 when the typed text matches
			// no item.
			FormDesignerAvailableProperty selectedProperty = comboBox.SelectedIndex != -1
				? comboBox.Items[comboBox.SelectedIndex] as FormDesignerAvailableProperty
				: null;

			FormDesignerPropertiesItemViewModel viewModel = comboBox.DataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel != null)
			{
				// Technical names stay off unless the designer settings turn them on.
				bool showTechnicalNames = false;
				FormDesignerWindowModel formDesigner = viewModel.TopMostViewModel as FormDesignerWindowModel;

				if (formDesigner != null && formDesigner.FormDesignerSettings != null)
				{
					showTechnicalNames = formDesigner.FormDesignerSettings.ShowTechnicalPropertyNames;
				}

				// The text counts as the selected property only when it equals the name shown in
				// the current mode. Example: with technical names off and a property localized as
				// "Kunde", the text "Kunde" stores "Kunde" and copies ContextIsSource. The text
				// "Kun" is stored as typed, and ContextIsSource is left unchanged.
				if (selectedProperty != null && (showTechnicalNames && selectedProperty.PropertyName == comboBox.Text || (!showTechnicalNames && selectedProperty.LocalizedPropertyName == comboBox.Text)))
				{
					viewModel.DisplayBoundPropertyName = showTechnicalNames ? selectedProperty.PropertyName : selectedProperty.LocalizedPropertyName;
					viewModel.ContextIsSource = selectedProperty.ContextIsSource;
				}
				else
				{
					viewModel.DisplayBoundPropertyName = comboBox.Text;
				}
			}

			// An open drop-down counts like Enter or focus loss, so picking from the list is a
			// committed choice. Typing with the list closed passes false.
			HandleBindingComboBoxTextChange(comboBox, comboBox.IsDropDownOpen);
		}

		private void BindingComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
				return;

			if (e.Key == Key.Return)
			{
				// Empty text is replaced by null before the push.
				if (comboBox.Text == string.Empty)
				{
					comboBox.Text = null;
				}

				HandleBindingComboBoxTextChange(comboBox, updateByLostFocusOrEnterKey: true);

				e.Handled = true;
			}
		}

		private void BindingComboBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
				return;

			// Focus loss always counts as a committed edit for the presenter.
			HandleBindingComboBoxTextChange(comboBox, updateByLostFocusOrEnterKey: true);

			if (e != null && e.KeyboardDevice.IsKeyDown(Key.Return))
				e.Handled = true;
		}

		private void HandleBindingComboBoxTextChange(ComboBox comboBox, bool updateByLostFocusOrEnterKey = false)
		{
			// The Text binding is pushed first so the item view model holds the text when the
			// presenter reads it.
			var bindingExpression = comboBox.GetBindingExpression(ComboBox.TextProperty);
			if (bindingExpression != null)
				bindingExpression.UpdateSource();

			UpdateSelectedPropertySources(comboBox, updateByLostFocusOrEnterKey);
		}

		private void StringProperty_TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter commits through the focus-loss path, and marking it handled stops the key from
			// routing further.
			if (e.Key == Key.Return)
			{
				StringProperty_TextBox_PreviewLostKeyboardFocus(sender, null);

				e.Handled = true;
			}
		}

		private void BoolProperty_CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			// Only a focused check box notifies the presenter, so IsChecked changes made while
			// unfocused, for example by a binding, do not.
			if (checkBox == null || !checkBox.IsFocused)
				return;

			UpdateSelectedPropertySources(checkBox);
		}

		private void BoolProperty_CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox == null || !checkBox.IsFocused)
				return;

			UpdateSelectedPropertySources(checkBox);
		}

		private void DateTimeProperty_XamDateTimeEditor_Loaded(object sender, RoutedEventArgs e)
		{
			XamDateTimeEditor dateTimeBox = sender as XamDateTimeEditor;
			if (dateTimeBox == null)
				return;

			// The format is refreshed after a culture change so dates show in the new culture.
			// The editor leaves the refresh list when it unloads.
			dateTimeBox.Unloaded -= CultureDependentEditor_Unloaded;
			dateTimeBox.Unloaded += CultureDependentEditor_Unloaded;
			if (!_cultureDateTimeEditors.Contains(dateTimeBox))
				_cultureDateTimeEditors.Add(dateTimeBox);
			SubscribeCultureChanged();

			// The date value is redirected two-way into the container-specific property.
			RedirectValueBindings(dateTimeBox, ValueEditor.ValueProperty, BindingMode.TwoWay);
		}

		private void DateTimeProperty_XamDateTimeEditor_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			XamDateTimeEditor dateTimeBox = sender as XamDateTimeEditor;
			if (dateTimeBox == null)
				return;

			// Every value change notifies the presenter; unlike text and check boxes, there is no
			// focus check.
			UpdateSelectedPropertySources(dateTimeBox);
		}

		/// <summary>
		/// Every edit handler in this dictionary ends here: it finds the presenter that owns the
		/// edited item and tells it which item changed.
		/// </summary>
		private static void UpdateSelectedPropertySources(FrameworkElement propertyValueControl, bool updateByLostFocusOrEnterKey = false)
		{
			var dataContext = propertyValueControl.DataContext;

			// The item is looked for in up to three places: the control's DataContext, the
			// DataContext of an element used as DataContext, or the ParentViewModel of a
			// localization or condition view model.
			var viewModel = dataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel == null)
			{
				var parentElement = propertyValueControl.DataContext as FrameworkElement;
				if (parentElement != null)
				{
					dataContext = parentElement.DataContext;

					viewModel = dataContext as FormDesignerPropertiesItemViewModel;
				}
			}

			if (viewModel == null && dataContext is LocalizationViewModel)
			{
				var localizationViewModel = (LocalizationViewModel)dataContext;
				viewModel = localizationViewModel.ParentViewModel as FormDesignerPropertiesItemViewModel;
			}
			else if (viewModel == null && dataContext is ConditionViewModel)
			{
				var conditionViewModel = (ConditionViewModel)dataContext;
				viewModel = conditionViewModel.ParentViewModel as FormDesignerPropertiesItemViewModel;
				if (viewModel == null)
					return;
			}

			if (viewModel == null)
				return;

			// Items sit either directly in a group or in a subgroup of a group; any other parent
			// ends the update without notification.
			var parentViewModel = viewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;
			if (parentViewModel == null)
			{
				var parentSubGroupViewModel = viewModel.ParentViewModel as FormDesignerPropertiesSubGroupViewModel;
				if (parentSubGroupViewModel == null)
					return;

				parentViewModel = parentSubGroupViewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;
				if (parentViewModel == null)
					return;
			}

			// The group's parent must be the presenter. It receives the item and whether the
			// change was committed by Enter or focus loss.
			var presenterViewModel = parentViewModel.ParentViewModel as FormDesignerPropertiesPresenterViewModel;
			if (presenterViewModel == null)
				return;

			presenterViewModel.ChangeSelectedControlProperties(viewModel, updateByLostFocusOrEnterKey);
		}

		private void EnumComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
				return;

			// Any ViewModel context is accepted here; SetEnumValue decides what to write for item,
			// localization and condition contexts.
			ViewModel comboBoxViewModel = comboBox.DataContext as ViewModel;
			if (comboBoxViewModel == null)
				return;

			if (comboBox.SelectedValue == null)
				return;

			// The enum type is taken from the selected value itself, so a selection that is not an
			// enum ends the handler.
			Type enumType = comboBox.SelectedValue.GetType();
			if (!enumType.IsEnum)
				return;

			// The member is matched by equality or, failing that, by the same ToString text.
			object value = Enum.GetValues(enumType).Cast<object>().SingleOrDefault(enumValue =>
				enumValue.Equals(comboBox.SelectedValue) || enumValue.ToString() == comboBox.SelectedValue.ToString());

			// Being inside ConditionsDefaultContainer means the choice is the conditions default
			// value, not the property value.
			var parentContentControl = UiHelper.TryFindParent<ContentControl>(comboBox, "ConditionsDefaultContainer");

			if (value != null)
			{
				// A false result means the slot already held this value or the context type is not
				// handled, and the presenter is then not notified.
				if (!SetEnumValue(comboBoxViewModel, value, enumType, parentContentControl != null))
					return;
			}
			else
			{
				// When nothing matches, the first member whose field has no
				// DisabledEnumValueAttribute is written instead.
				var fieldInfos = enumType.GetFields();
				var disabledFields = fieldInfos.Where(fieldInfo => DisabledEnumValueAttribute.GetAttribute(fieldInfo) != null).ToList();

				if (!SetEnumValue(comboBoxViewModel, Enum.GetValues(enumType).Cast<object>().First(enumValue => !disabledFields.Any(field => field.GetValue(enumType).Equals(enumValue))), enumType, parentContentControl != null))
					return;
			}

			UpdateSelectedPropertySources(comboBox);
		}

		private void EnumPropertyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null || comboBox.SelectedValue == null)
				return;

			FormDesignerPropertiesItemViewModel viewModel = comboBox.DataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel == null)
				return;

			QueryEnumPropertyValueViewModel selected = comboBox.SelectedItem as QueryEnumPropertyValueViewModel;

			if (selected == null)
				return;

			// The key of the selected query enum entry becomes the binding default value of the
			// item.
			viewModel.BindingDefaultValue = selected.Key;
			UpdateSelectedPropertySources(comboBox);
		}

		/// <summary>
		/// Writes the enum choice into the slot that fits the context and returns whether anything
		/// changed. It returns false when the slot already holds the value or the context is none
		/// of the three handled types.
		/// </summary>
		private bool SetEnumValue(ViewModel contextViewModel, object value, Type enumType, bool isDefaultValueContainer)
		{
			if (contextViewModel is FormDesignerPropertiesItemViewModel)
			{
				var viewModel = (FormDesignerPropertiesItemViewModel)contextViewModel;

				// The conditions default stores the member's name text, so a member named Left is
				// stored as "Left".
				if (isDefaultValueContainer)
				{
					if (viewModel.ConditionsDefaultValue != null && viewModel.ConditionsDefaultValue.ToString() == value.ToString())
						return false;

					viewModel.ConditionsDefaultValue = value.ToString();
				}
				else
				{
					// The item's value holds the enum value itself, not its text.
					if (viewModel.Value == value)
						return false;

					viewModel.Value = value;
				}
			}
			else if (contextViewModel is LocalizationViewModel)
			{
				var localizationViewModel = (LocalizationViewModel)contextViewModel;

				// Localization values are compared and stored as text.
				if (((string)localizationViewModel.Value) == value.ToString())
					return false;

				localizationViewModel.Value = value.ToString();
			}
			else if (contextViewModel is ConditionViewModel)
			{
				var conditionViewModel = (ConditionViewModel)contextViewModel;

				// A condition's operator is set as the enum itself; any other enum type goes into
				// ValueToSet as text.
				if (enumType == typeof(ConditionOperatorKind))
				{
					if (conditionViewModel.Operator == (ConditionOperatorKind)value)
						return false;

					conditionViewModel.Operator = (ConditionOperatorKind)value;
				}
				else
				{
					if (conditionViewModel.ValueToSet != null && conditionViewModel.ValueToSet.ToString() == value.ToString())
						return false;

					conditionViewModel.ValueToSet = value.ToString();
				}
			}
			else
			{
				return false;
			}

			return true;
		}

		private void BindingButton_Click(object sender, RoutedEventArgs e)
		{
			TransparentButton button = sender as TransparentButton;  

			if (button == null)
				return;

			FormDesignerPropertiesItemViewModel viewModel = button.DataContext as FormDesignerPropertiesItemViewModel;

			if (viewModel == null)
				return;

			// The number of value sources the item offers decides the action: one source toggles
			// directly, several open the popup, none does nothing. Example: Property plus
			// Localization gives 2, and the popup is shown.
			int flagCount = GetBindingFlagCount(viewModel.ValueSource);

			if (flagCount == 1)
			{
				// The checks run in the order property, localization, condition; with one flag
				// set, exactly one branch applies.
				if (viewModel.ValueSource.HasFlag(ValueSourceKind.Property))
				{
					// An existing property binding is reset, and otherwise the property picker
					// opens. The localization and condition branches below work the same way.
					if (viewModel.IsBoundToProperty)
					{
						var command = new FormDesignerPropertiesItemViewResetBindingCommand();
						if (command.CanExecute(viewModel))
							command.Execute(viewModel, button);
					}
					else
					{
						var command = new FormDesignerPropertiesItemViewSelectPropertyCommand();
						if (command.CanExecute(viewModel))
							command.Execute(viewModel, button);
					}
				}
				else if (viewModel.ValueSource.HasFlag(ValueSourceKind.Localization))
				{
					if (viewModel.IsBoundToLocalization)
					{
						var command = new FormDesignerPropertiesItemViewResetBindingCommand();
						if (command.CanExecute(viewModel))
							command.Execute(viewModel, button);
					}
					else
					{
						var command = new FormDesignerPropertiesItemViewSelectLocalizationCommand();
						if (command.CanExecute(viewModel))
							command.Execute(viewModel, button);
					}
				}
				else if (viewModel.ValueSource.HasFlag(ValueSourceKind.Condition))
				{
					if (viewModel.IsBoundToCondition)
					{
						var command = new FormDesignerPropertiesItemViewResetBindingCommand();
						if (command.CanExecute(viewModel))
							command.Execute(viewModel, button);
					}
					else
					{
						var command = new FormDesignerPropertiesItemViewSelectConditionCommand();
						if (command.CanExecute(viewModel))
							command.Execute(viewModel, button);
					}
				}
			}
			else if (flagCount > 1)
			{
				// The popup is found inside the pane's popup content, placed at the clicked button
				// and given the item as DataContext before the pane shows it.
				FormDesignerPropertiesPane parentWindow =
					UiHelper.TryFindParent<FormDesignerPropertiesPane>(button);

				if (parentWindow == null)
					return;

				var popup =
					UiHelper.FindChild<Popup>(parentWindow.FormDesignerPropertiesItemBindingPopupContent);

				if (popup == null)
					return;

				popup.PlacementTarget = button;
				popup.DataContext = button.DataContext;
				parentWindow.IsBindingPopupVisible = true;
			}
		}

		/// <summary>
		/// Counts which of the three source flags are set; other bits of ValueSourceKind are
		/// ignored, so the result lies between 0 and 3.
		/// </summary>
		private static int GetBindingFlagCount(ValueSourceKind valueSource)
		{
			int count = 0;

			if (valueSource.HasFlag(ValueSourceKind.Property))
				count++;
			if (valueSource.HasFlag(ValueSourceKind.Localization))
				count++;
			if (valueSource.HasFlag(ValueSourceKind.Condition))
				count++;

			return count;
		}

		private void BindingPopupButton_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;

			if (button == null)
				return;

			FormDesignerPropertiesPane parentWindow =
				UiHelper.TryFindParent<FormDesignerPropertiesPane>(button);

			if (parentWindow == null)
				return;

			// The popup button only hides a popup that is visible.
			if (!parentWindow.IsBindingPopupVisible)
				return;

			parentWindow.IsBindingPopupVisible = false;
		}

		private void BoundLocalizationsItemsControl_Loaded(object sender, RoutedEventArgs e)
		{
			ItemsControl itemsControl = sender as ItemsControl;
			if (itemsControl == null)
				return;

			FormDesignerPropertiesItemViewModel viewModel = itemsControl.DataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel == null)
				return;

			// Makes sure there is one localization entry per available culture, matched by culture
			// text. Example: with cultures de-DE and en-US and only an en-US entry, one de-DE
			// entry with a null value is added. Existing entries are left as they are.
			foreach (var culture in LocalizationManager.Instance.AvailableCultures)
			{
				if (viewModel.Localizations.All(loc => loc.Culture != culture.ToString()))
				{
					var loc = viewModel.CreateItemInLocalizations(true);
					loc.Culture = culture.ToString();
					loc.Value = null;
					// New entries are flagged as enum values when the item has an enum type.
					loc.IsEnumValue = viewModel.EnumType != null;
				}
			}
		}

		private void BoundConditionItemsControl_Loaded(object sender, RoutedEventArgs e)
		{
			ItemsControl itemsControl = sender as ItemsControl;
			if (itemsControl == null)
				return;

			FormDesignerPropertiesItemViewModel viewModel = itemsControl.DataContext as FormDesignerPropertiesItemViewModel;
		}

		private void SelectFileButton_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			if (button == null)
				return;

			var dialog = new OpenFileDialog
			{
				Filter = LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_OpenFileDialog_Filter"),
				FilterIndex = 7,
				Multiselect = false
			};

			var viewModel = button.DataContext as FormDesignerPropertiesItemViewModel;
			var localizationViewModel = button.DataContext as LocalizationViewModel;
			var conditionViewModel = button.DataContext as ConditionViewModel;

			// The button must sit in an item, localization or condition row; otherwise no dialog
			// opens.
			if (viewModel == null && localizationViewModel == null && conditionViewModel == null)
				return;

			// ShowDialog returns a nullable bool, and only an explicit true continues.
			if (dialog.ShowDialog() == true)
			{
				try
				{
					// The whole file is read into memory; these bytes, not the bitmap, are what
					// gets stored.
					var bytes = File.ReadAllBytes(dialog.FileName);

					using (var memory = new MemoryStream(bytes))
					{
						// The bitmap is only built from the bytes. If reading or building throws,
						// the catch reports it and no value is assigned.
						var bitmap = new System.Windows.Media.Imaging.BitmapImage();
						bitmap.BeginInit();
						bitmap.StreamSource = memory;
						bitmap.EndInit();
					}

					if (viewModel != null)
					{
						var parentConditionsDefaultContainer =
							UiHelper.TryFindParent<ContentControl>(button, "ConditionsDefaultContainer");

						var parentBindingDefaultContainer =
							UiHelper.TryFindParent<ContentControl>(button, "BindingDefaultContainer");

						// The conditions default container wins over the binding default
						// container; outside both, the item's value is replaced.
						if (parentConditionsDefaultContainer != null)
						{
							viewModel.ConditionsDefaultValue = bytes;
						}
						else if (parentBindingDefaultContainer != null)
						{
							viewModel.BindingDefaultValue = bytes;
						}
						else
						{
							viewModel.Value = bytes;
						}
					}
					else if (localizationViewModel != null)
					{
						localizationViewModel.Value = bytes;
					}
					else
					{
						conditionViewModel.ValueToSet = bytes;
					}

					// The presenter is notified only after a successful assignment.
					UpdateSelectedPropertySources(button);
				}
				catch (Exception ex)
				{
					// A failure is reported twice: a localized message in the output and the
					// exception itself in the error provider.
					OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationManager.Instance.LocalizeString("FormDesignerPropertiesPane_OpenFileDialog_Failed"));
					ErrorProvider.Instance.AddError(ex);
				}
			}
		}

		private void DeletePictureButton_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			if (button == null)
				return;

			var viewModel = button.DataContext as FormDesignerPropertiesItemViewModel;

			// Same target order as for file selection: conditions default, then binding default,
			// then the value. Each branch notifies the presenter and returns.
			if (viewModel != null)
			{
				var parentConditionsDefaultContainer =
					UiHelper.TryFindParent<ContentControl>(button, "ConditionsDefaultContainer");

				var parentBindingDefaultContainer =
					UiHelper.TryFindParent<ContentControl>(button, "BindingDefaultContainer");

				if (parentConditionsDefaultContainer != null)
				{
					viewModel.ConditionsDefaultValue = null;
				}
				else if (parentBindingDefaultContainer != null)
				{
					viewModel.BindingDefaultValue = null;
				}
				else
				{
					viewModel.Value = null;
				}

				UpdateSelectedPropertySources(button);
				return;
			}

			var localizationViewModel = button.DataContext as LocalizationViewModel;
			if (localizationViewModel != null)
			{
				localizationViewModel.Value = null;
				UpdateSelectedPropertySources(button);

				return;
			}

			var conditionViewModel = button.DataContext as ConditionViewModel;
			if (conditionViewModel != null)
			{
				conditionViewModel.ValueToSet = null;
				UpdateSelectedPropertySources(button);

				return;
			}
		}

		private void SelectElementReference_Click(object sender, RoutedEventArgs e)
		{
			var button = sender as Button;
			if (button == null)
				return;

			var viewModel = button.DataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel == null)
				return;

			var formDesignerWindowModel = viewModel.TopMostViewModel as FormDesignerWindowModel;
			// The organization variant is chosen only when the designer window's entity id has the
			// Organization context kind; a missing window or id gives the normal command.
			var isOrganization = formDesignerWindowModel != null && formDesignerWindowModel.EntityId != null && formDesignerWindowModel.EntityId.ContextKind == ContextKind.Organization;

			ViewModelCommand<FormDesignerPropertiesItemViewModel> viewModelCommand;

			// None needs no picker and returns. A kind not listed throws
			// ArgumentOutOfRangeException naming the kind.
			switch (viewModel.ElementReference)
			{
				case ElementReferenceKind.None:
					return;
				case ElementReferenceKind.QueryInstance:
					if (isOrganization)
						viewModelCommand = new FormDesignerPropertiesItemViewSelectOrganizationQueryInstanceCommand();
					else
						viewModelCommand = new FormDesignerPropertiesItemViewSelectQueryInstanceCommand();
					break;
				default:
					throw new ArgumentOutOfRangeException(null, "Unknown ElementReferenceKind: " + viewModel.ElementReference);
			}

			// The command runs only when CanExecute allows it for this item.
			if (viewModelCommand.CanExecute(viewModel))
				viewModelCommand.Execute(viewModel, button);
		}

		#endregion

		#region check box properties

		private void BoolProperty_CheckBox_Loaded(object sender, RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox == null)
				return;

			// IsChecked is redirected two-way into the container-specific property.
			RedirectValueBindings(checkBox, CheckBox.IsCheckedProperty, BindingMode.TwoWay);
		}

		#endregion

		#region integer properties

		private void IntegerProperty_TextBox_Loaded(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox == null)
				return;

			// Integer boxes only get the redirected two-way text binding here; this handler adds
			// no numeric filter.
			RedirectValueBindings(textBox, TextBox.TextProperty, BindingMode.TwoWay);
		}

		#endregion

		#region Data properties

		private void DataProperty_Image_Loaded(object sender, RoutedEventArgs e)
		{
			Image image = sender as Image;
			if (image == null)
				return;

			// The image shows the stored value one-way, so nothing is ever written back from it.
			RedirectValueBindings(image, Image.SourceProperty, BindingMode.OneWay);
		}
		private void PictureSizeLabel_Loaded(object sender, RoutedEventArgs e)
		{
			Label sizeLabel = sender as Label;
			if (sizeLabel == null)
				return;

			// The label shows the redirected value passed through DataToSizeInBytesConverter.
			RedirectValueBindings(sizeLabel, ContentControl.ContentProperty, BindingMode.OneWay, DataToSizeInBytesConverter.Instance);
		}

		private void ImageInfoContainer_Loaded(object sender, RoutedEventArgs e)
		{
			Grid pictureContainer = sender as Grid;
			if (pictureContainer == null)
				return;

			// The info grid and the empty label below bind the same redirected value, through
			// NullToVisibilityConverter and its reversed counterpart.
			RedirectValueBindings(pictureContainer, Grid.VisibilityProperty, BindingMode.OneWay, NullToVisibilityConverter.Instance);
		}

		private void PictureEmptyLabel_Loaded(object sender, RoutedEventArgs e)
		{
			Label emptyLabel = sender as Label;
			if (emptyLabel == null)
				return;

			RedirectValueBindings(emptyLabel, Label.VisibilityProperty, BindingMode.OneWay, NullToVisibilityReversedConverter.Instance);
		}

		private void EnumProperty_ComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			ComboBox comboBox = sender as ComboBox;
			if (comboBox == null)
				return;

			// The tool tip must be a ContentControl; it receives the raw stored value while the
			// combo shows the choice.
			ContentControl literalContentControl = comboBox.ToolTip as ContentControl;
			if (literalContentControl == null)
				return;


			// Item rows are rebound only inside the conditions default container; elsewhere the
			// combo keeps the bindings it already has.
			if (comboBox.DataContext is FormDesignerPropertiesItemViewModel)
			{
				var parentConditionsDefaultContainer =
					UiHelper.TryFindParent<ContentControl>(comboBox, "ConditionsDefaultContainer");

				if (parentConditionsDefaultContainer != null)
				{
					// Items come from EnumType through EnumAvailableValuesConverter, and the
					// selected index is derived one-way from the stored value with the enum type
					// as parameter. Selections therefore flow back only through
					// EnumComboBox_SelectionChanged.
					BindingHelper.SetBinding(comboBox, ItemsControl.ItemsSourceProperty, "EnumType", BindingMode.OneWay, EnumAvailableValuesConverter.Instance);
					BindingHelper.SetBinding(comboBox, Selector.SelectedIndexProperty, "ConditionsDefaultValue", BindingMode.OneWay, EnumToSelectedIndexConverter.Instance, ((FormDesignerPropertiesItemViewModel)comboBox.DataContext).EnumType);
					BindingHelper.SetBinding(literalContentControl, ContentControl.ContentProperty, "ConditionsDefaultValue", BindingMode.OneWay, null);
					return;
				}
			}
			else if (comboBox.DataContext is ConditionViewModel)
			{
				// Condition rows take the enum type from the owning item through ParentViewModel.
				// They bind ValueToSet or ValueToCompare depending on the container, and
				// ValueToSet is checked first.
				var context = (ConditionViewModel)comboBox.DataContext;
				var parentConditionsValueToSetContainer =
					UiHelper.TryFindParent<ContentControl>(comboBox, "ValueToSetContainer");

				if (parentConditionsValueToSetContainer != null)
				{
					BindingHelper.SetBinding(comboBox, ItemsControl.ItemsSourceProperty, "ParentViewModel.EnumType", BindingMode.OneWay, EnumAvailableValuesConverter.Instance);
					BindingHelper.SetBinding(comboBox, Selector.SelectedIndexProperty, "ValueToSet", BindingMode.OneWay, EnumToSelectedIndexConverter.Instance, ((FormDesignerPropertiesItemViewModel)context.ParentViewModel).EnumType);
					BindingHelper.SetBinding(literalContentControl, ContentControl.ContentProperty, "ValueToSet", BindingMode.OneWay, null);
					return;
				}

				var parentConditionsValueToCompareContainer =
					UiHelper.TryFindParent<ContentControl>(comboBox, "ValueToCompareContainer");

				if (parentConditionsValueToCompareContainer != null)
				{
					BindingHelper.SetBinding(comboBox, ItemsControl.ItemsSourceProperty, "ParentViewModel.EnumType", BindingMode.OneWay, EnumAvailableValuesConverter.Instance);
					BindingHelper.SetBinding(comboBox, Selector.SelectedIndexProperty, "ValueToCompare", BindingMode.OneWay, EnumToSelectedIndexConverter.Instance, ((FormDesignerPropertiesItemViewModel)context.ParentViewModel).EnumType);
					BindingHelper.SetBinding(literalContentControl, ContentControl.ContentProperty, "ValueToCompare", BindingMode.OneWay, null);
				}
			}
		}

		private void ReadOnlyProperty_TextBox_Loaded(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			if (textBox == null)
				return;

			// Read-only values bind one-way, so edits can never reach the source.
			RedirectValueBindings(textBox, TextBox.TextProperty, BindingMode.OneWay);
		}

		/// <summary>
		/// Because of the control layout we can have 2 or 3 controls to represent the viewmodel,
		/// so create the bindings into the mentioned ContentControl containers instead.
		/// </summary>
		private static void RedirectValueBindings(FrameworkElement control, DependencyProperty dependencyProperty,
												  BindingMode bindingMode = BindingMode.TwoWay, IValueConverter converter = null, object converterParameter = null)
		{
			// A null control or property leaves everything unchanged.
			if (control == null || dependencyProperty == null)
				return;

			// Item rows: the conditions default container is checked before the binding default
			// container. Outside both, the control's current binding is kept.
			if (control.DataContext is FormDesignerPropertiesItemViewModel)
			{
				var parentConditionsDefaultContainer =
					UiHelper.TryFindParent<ContentControl>(control, "ConditionsDefaultContainer");

				if (parentConditionsDefaultContainer != null)
				{
					BindingHelper.SetBinding(control, dependencyProperty, "ConditionsDefaultValue", bindingMode,
								converter, converterParameter);
					return;
				}

				var parentBindingDefaultContainer =
					UiHelper.TryFindParent<ContentControl>(control, "BindingDefaultContainer");

				if (parentBindingDefaultContainer != null)
				{
					BindingHelper.SetBinding(control, dependencyProperty, "BindingDefaultValue", bindingMode,
											 converter, converterParameter);
					return;
				}
			}
			else if (control.DataContext is ConditionViewModel)
			{
				// Condition rows bind ValueToSet inside that container, otherwise ValueToCompare;
				// with neither container as an ancestor nothing is rebound.
				var context = (ConditionViewModel)control.DataContext;
				var parentConditionsValueToSetContainer =
							UiHelper.TryFindParent<ContentControl>(control, "ValueToSetContainer");

				if (parentConditionsValueToSetContainer != null)
				{
					BindingHelper.SetBinding(control, dependencyProperty, "ValueToSet", bindingMode,
											 converter, converterParameter);
					return;
				}

				var parentConditionsValueToCompareContainer =
							UiHelper.TryFindParent<ContentControl>(control, "ValueToCompareContainer");

				if (parentConditionsValueToCompareContainer != null)
				{
					BindingHelper.SetBinding(control, dependencyProperty, "ValueToCompare", bindingMode,
											 converter, converterParameter);
				}
			}
		}

		private void DateTimeNowToggleButton_Checked(object sender, RoutedEventArgs e)
		{
			TransparentToggleButton button = sender as TransparentToggleButton;
			if (button == null)
				return;

			FormDesignerPropertiesItemViewModel viewModel = button.DataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel == null)
				return;

			// Checking stores a BindingSpecialDefaultValue of kind DateTimeNow as the binding
			// default, and unchecking clears the default to null. Both paths notify the presenter.
			viewModel.BindingDefaultValue = new BindingSpecialDefaultValue { Type = BindingSpecialDefaultValueKind.DateTimeNow };
			UpdateSelectedPropertySources(button);
		}

		private void DateTimeNowToggleButton_Unchecked(object sender, RoutedEventArgs e)
		{
			TransparentToggleButton button = sender as TransparentToggleButton;
			if (button == null)
				return;

			FormDesignerPropertiesItemViewModel viewModel = button.DataContext as FormDesignerPropertiesItemViewModel;
			if (viewModel == null)
				return;

			viewModel.BindingDefaultValue = null;
			UpdateSelectedPropertySources(button);
		}

		#endregion
	}
}
