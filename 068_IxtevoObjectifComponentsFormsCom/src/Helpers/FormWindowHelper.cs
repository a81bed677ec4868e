/*
 * Builds the bottom button rows of a form window: a help row holding at most one Help button, and
 * a command row holding Save, an optional ResetQueryFilter button and Close. Both public entry
 * points clear the target grid, then pass the matching button view model and a column index to
 * CreateCommandButton. That method creates a styled Button bound to the view model and its
 * top-most dialog model. It sets the button's caption, command, enabled state, default/cancel role
 * and visibility by button type. Three values are read once from application resources and shared
 * by every button created. Help buttons open help through HelpButton_Click instead of a bound
 * command.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
using Ixtevo.Objectif.Components.HelpComponent.HelpProvider;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
	/// <summary>
	/// This static helper class provides a set of methods for the dynamic creation of the buttons within the <see cref="FormWindow" /> content.
	/// </summary>
	public static class FormWindowHelper
	{
		private static readonly GridLength GridWidth1;
		private static readonly double RasterWidth1;
		private static readonly Style ButtonOnDarkBackgroundsStyle;

		/// <summary>
		/// Runs once, on first use of the class, so resources added to the application later are
		/// not picked up. Each value falls back when the resource is missing or has the wrong type:
		/// RasterWidth1 falls back to 7 and the style to an empty Style.
		/// </summary>
		static FormWindowHelper()
		{
			var gridWidth1 = Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Constants.GridWidth1Constant);
			GridWidth1                 = gridWidth1 is GridLength gridWidth ? gridWidth : new GridLength();
			var rasterWidth1           = Application.Current.TryFindResource(UserInterfaceComponent.UiCore.Constants.RasterWidth1Constant);
			RasterWidth1               = rasterWidth1 is double rasterWidth ? rasterWidth : 7;
			var buttonOnDarkBackground = Application.Current.TryFindResource(Styles.ButtonOnDarkBackgroundsStyle);
			ButtonOnDarkBackgroundsStyle = buttonOnDarkBackground is Style style ? style : new Style() ;
		}

		/// <summary>
		/// This method creates the button row with button for viewing help 
		/// </summary>
		/// <param name="layout">The layout.</param>
		/// <param name="helpButtonRow">A vertical and horizontal bottom row grid</param>
		/// <param name="isDesignerWindow">Is the destination window the designer window?</param>
		public static void CreateHelpButton(FormLayoutViewModel layout, Grid helpButtonRow, bool isDesignerWindow = false)
		{
			// Columns, rows and children are cleared so that repeated calls rebuild the row
			// instead of appending to it.
			helpButtonRow.ColumnDefinitions.Clear();
			helpButtonRow.RowDefinitions.Clear();
			helpButtonRow.Children.Clear();

			// FirstOrDefault yields null when the layout has no Help button, and
			// CreateCommandButton then adds nothing.
			CreateCommandButton(layout.Buttons.FirstOrDefault(b => b.Type == FormLayoutButtonType.Help), helpButtonRow, 0, isDesignerWindow);
		}

		/// <summary>
		/// This method creates the button row with the commands.
		/// </summary>
		/// <param name="formUsageKind">The form usage kind.</param>
		/// <param name="layout">The layout.</param>
		/// <param name="buttonRow">The grid that receives the buttons.</param>
		/// <param name="isDesignerWindow">Is the destination window the designer window?</param>
		public static void CreateCommandButtons(FormUsageKind formUsageKind, FormLayoutViewModel layout, Grid buttonRow, bool isDesignerWindow = false)
		{
			buttonRow.ColumnDefinitions.Clear();
			buttonRow.RowDefinitions.Clear();
			buttonRow.Children.Clear();

			// The column is post-incremented even when a button model is missing. Example: with no
			// Save model, Close still goes to column 1, and the padding loop in
			// CreateCommandButton leaves column 0 as an empty Auto column.
			var column = 0;

			CreateCommandButton(layout.Buttons.FirstOrDefault(b => b.Type == FormLayoutButtonType.Save), buttonRow, column++, isDesignerWindow);
			
			// ResetQueryFilter is only placed when editing a query filter, so Close lands in
			// column 2 there and in column 1 otherwise.
			if (formUsageKind == FormUsageKind.EditQueryFilter)
			{
				CreateCommandButton(layout.Buttons.FirstOrDefault(b => b.Type == FormLayoutButtonType.ResetQueryFilter), buttonRow, column++, isDesignerWindow);
			}

			CreateCommandButton(layout.Buttons.FirstOrDefault(b => b.Type == FormLayoutButtonType.Close), buttonRow, column++, isDesignerWindow);
		}

		private static void CreateCommandButton(FormLayoutButtonViewModel buttonModel, Grid buttonRow, int column, bool isDesignerWindow)
		{
			if (buttonModel == null)
			{
				return;
			}

			// Adds Auto columns until the index exists, e.g. column 2 on an empty grid adds three.
			// The shared size group makes these columns share one width inside a Grid shared size
			// scope.
			while (buttonRow.ColumnDefinitions.Count <= column)
			{
				buttonRow.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "ButtonRowGroup" });
			}

			var dialogViewModel = buttonModel.TopMostViewModel;
			var dialogModel     = dialogViewModel as FormDialogModel;
            // Falls back to ModalDialog when the top-most model is not a FormDialogModel or has no
            // layout. This choice decides which close command the Close button binds to.
            var containerKind   = dialogModel?.Layout != null ? dialogModel.Layout.ContainerType : FormLayoutContainerKind.ModalDialog;

            // Usage kind comes from the dialog model, otherwise from a designer window model,
            // otherwise stays None.
            var usageKind = FormUsageKind.None;
            if (dialogModel != null)
            {
                usageKind = dialogModel.FormUsageKind;
            }
            else if (dialogViewModel is FormDesignerWindowModel designerWindowModel)
            {
                usageKind = designerWindowModel.FormUsageKind;
            }

            // Tag carries the button model so HelpButton_Click can read it back. The name is built
            // from the type, e.g. "SaveButton".
            var button = new Button
			{
				DataContext = dialogViewModel,
				Tag         = buttonModel,
				Style       = ButtonOnDarkBackgroundsStyle,
				Name        = $"{ buttonModel.Type }Button"
			};

			// Default captions are only filled in when none is set, and they are written back into
			// the button model, so a caption set once persists across rebuilds. ApplyAndClose and
			// SaveToClipboard keep a null caption.
			if (buttonModel.Caption == null)
			{
				switch (buttonModel.Type)
				{
					case FormLayoutButtonType.ApplyAndClose:
					case FormLayoutButtonType.SaveToClipboard:
						break;
					case FormLayoutButtonType.CheckOut:
						buttonModel.Caption = LocalizationManager.Instance.LocalizeString("ContentPane_Edit");
						break;
					case FormLayoutButtonType.Save:
						if (usageKind == FormUsageKind.EditQueryFilter)
						{
							buttonModel.Caption = LocalizationManager.Instance.LocalizeString("Forms_Dialog_Button_OpenQuery");
						}
						else
						{
							buttonModel.Caption = LocalizationManager.Instance.LocalizeString("Dialog_Button_Ok");
						}
						break;
					case FormLayoutButtonType.Close:
						// The Close caption stays null. Its two alternative texts are stored on
						// the close model and chosen by the multi-binding below.
						buttonModel.Caption = null; // Let the converter handle the caption correctly
                        if (buttonModel is FormLayoutCloseButtonViewModel closeButtonModel)
                        {
                            closeButtonModel.CancelCaption = LocalizationManager.Instance.LocalizeString("Dialog_Button_Cancel");
                            closeButtonModel.CloseCaption = LocalizationManager.Instance.LocalizeString("Dialog_Button_Close");
                        }
                        break;
					case FormLayoutButtonType.Help:
						buttonModel.Caption = LocalizationManager.Instance.LocalizeString("Dialog_Button_Help");
						break;
					case FormLayoutButtonType.ResetQueryFilter:
						buttonModel.Caption = LocalizationManager.Instance.LocalizeString("Dialog_Button_Reset");
						break;
				}
			}

			if (buttonModel.Type == FormLayoutButtonType.Close)
			{
				// The Close content is recomputed whenever the designer flag or the dialog's
				// dirty, read-only or create-with-form-context state changes. The cancel and close
				// captions are passed in as the candidate texts.
				button.SetMultiBinding(ContentControl.ContentProperty, FormLayoutCloseButtonCaptionConverter.Instance,
				                       null,
				                       new Binding("IsDesignerContext") { Source = buttonModel, Mode = BindingMode.OneWay },
				                       new Binding("TopMostViewModel.IsDirty") { Source = buttonModel, Mode = BindingMode.OneWay },
				                       new Binding("TopMostViewModel.IsReadOnly") { Source = buttonModel, Mode = BindingMode.OneWay },
				                       new Binding("TopMostViewModel.IsCreateWithFormContext") { Source = buttonModel, Mode = BindingMode.OneWay },
				                       new Binding { Source = buttonModel, Path = new PropertyPath("Properties[CancelCaption].Value"), Mode = BindingMode.OneWay, Converter = FormDialogStringConverter.Instance },
				                       new Binding { Source = buttonModel, Path = new PropertyPath("Properties[CloseCaption].Value"), Mode = BindingMode.OneWay, Converter = FormDialogStringConverter.Instance }
				);
			}
			else
			{
				button.SetBinding(ContentControl.ContentProperty, "Properties[Caption].Value", BindingMode.OneWay, buttonModel, FormDialogStringConverter.Instance);
			}

			// Passes RasterWidth1 * 2 (14 with the fallback of 7) with the parameter "Left" to
			// DoubleToSingleMarginConverter to get the button margin.
			button.SetOneWayBindingToSource(FrameworkElement.MarginProperty, ".", RasterWidth1 * 2, DoubleToSingleMarginConverter.Instance, "Left");

			// The command is looked up by its full type name in the DataContext's Commands
			// indexer, and the button itself is passed as the second value. Types without a
			// mapping in GetCommandNameByButtonType, such as ApplyAndClose, throw
			// NotImplementedException at this point.
			if (buttonModel.Type != FormLayoutButtonType.Help)
			{
				button.SetMultiBinding(ButtonBase.CommandProperty, ViewModelCommandConverter.Instance,
				                       null,
				                       new Binding { Path = new PropertyPath($"Commands[Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands.{GetCommandNameByButtonType(dialogModel, buttonModel.Type, containerKind)}]"), Mode = BindingMode.OneWay },
				                       new Binding { Path = new PropertyPath("."), Mode = BindingMode.OneWay, RelativeSource = new RelativeSource(RelativeSourceMode.Self) }
				);
			}

			// In the designer, buttons are only a preview and do not react to the mouse.
			if (isDesignerWindow)
			{
				button.IsHitTestVisible = false;
			}

			if (buttonModel.Type == FormLayoutButtonType.Help && !isDesignerWindow)
			{
				var window          = buttonRow.TryFindParent<Window>();
				button.Click       -= HelpButton_Click;
				button.Click       += HelpButton_Click;

				// The window is null while the row is not yet inside a Window. In that case no
				// help context and no F1 (ApplicationCommands.Help) binding are set, and only the
				// Click handler is attached.
				if (window != null)
				{
					HelpComponent.HelpProvider.HelpProvider.SetHelpContext(button, button.DataContext);
					window.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, (sender, e) => HelpButton_Click(button, e)));
				}
			}
			else if (buttonModel.Type == FormLayoutButtonType.CheckOut)
			{
				// Check-out is enabled, and is the default button, only while the dialog and its
				// children are valid.
				button.SetOneWayBindingToSource(UIElement.IsEnabledProperty  , "SelfAndChildrenAreValid", dialogViewModel);
				button.SetOneWayBindingToSource(Button.IsDefaultProperty, "SelfAndChildrenAreValid", dialogViewModel);
				button.SetMultiBinding(UIElement.VisibilityProperty, FormLayoutCheckOutButtonVisibilityConverter.Instance,
				                       null,
				                       new Binding { Path = new PropertyPath("IsDesignerContext"), Mode = BindingMode.OneWay, Source = buttonModel },
				                       new Binding { Path = new PropertyPath("IsRevisionViewModel"), Mode = BindingMode.OneWay, Source = dialogViewModel },
				                       new Binding { Path = new PropertyPath("IsReadOnly"), Mode = BindingMode.OneWay, Source = dialogViewModel },
				                       new Binding { Path = new PropertyPath("IsCreateWithFormContext"), Mode = BindingMode.OneWay, Source = dialogViewModel },
				                       new Binding { Path = new PropertyPath("HasWriteAccessKind"), Mode = BindingMode.OneWay, Source = dialogViewModel }
				);
			}
			else if (buttonModel.Type == FormLayoutButtonType.Save)
			{
				// When editing a query filter, Save (captioned as opening the query) stays enabled
				// even if the form is invalid. It is still only the default button when valid.
				if (usageKind != FormUsageKind.EditQueryFilter)
				{
					button.SetOneWayBindingToSource(UIElement.IsEnabledProperty, "SelfAndChildrenAreValid", dialogViewModel);
				}

				button.SetOneWayBindingToSource(Button.IsDefaultProperty, "SelfAndChildrenAreValid", dialogViewModel);
				button.SetMultiBinding(UIElement.VisibilityProperty, FormLayoutSaveButtonVisibilityConverter.Instance,
				                       null,
				                       new Binding { Path = new PropertyPath("IsDesignerContext"), Mode = BindingMode.OneWay, Source = buttonModel },
				                       new Binding { Path = new PropertyPath("IsDirty"), Mode = BindingMode.OneWay, Source = dialogViewModel },
				                       new Binding { Path = new PropertyPath("IsReadOnly"), Mode = BindingMode.OneWay, Source = dialogViewModel },
				                       new Binding { Path = new PropertyPath("IsCreateWithFormContext"), Mode = BindingMode.OneWay, Source = dialogViewModel },
				                       new Binding { Path = new PropertyPath("FormUsageKind"), Mode = BindingMode.OneWay, Source = dialogViewModel }
				);
			}
			else if (buttonModel.Type == FormLayoutButtonType.Close)
			{
				// The reversed binding makes Close the default button exactly when the form is
				// invalid, so Enter does not target the disabled Save. IsCancel maps Escape to
				// Close.
				button.SetOneWayBindingToSource(Button.IsDefaultProperty, "SelfAndChildrenAreValid", dialogViewModel, BoolToReversedBoolConverter.Instance);
				button.IsCancel = true;
			}
			else if (buttonModel.Type == FormLayoutButtonType.ResetQueryFilter)
			{
				// Set once from the usage kind, not bound, so it does not follow later changes to
				// the usage kind.
				button.Visibility = usageKind == FormUsageKind.EditQueryFilter ? Visibility.Visible : Visibility.Collapsed;
			}

			button.SetValue(Grid.ColumnProperty, column);
			buttonRow.Children.Add(button);
		}

        private static void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // Serves both the Click event and the window's Help command binding, which passes the
            // button as sender.
            if (!(sender is Button button))
            {
                return;
            }

            if (!(button.Tag is FormLayoutHelpButtonViewModel helpButtonModel))
            {
                return;
            }

            // The Url entry can be either a PropertySourceValueViewModel wrapping the value or a
            // plain string, so both shapes are unwrapped.
            object urlPropertyValue = helpButtonModel.Properties["Url"];
            var urlPropertyModel = urlPropertyValue as PropertySourceValueViewModel;
            var urlString        = urlPropertyModel != null ? urlPropertyModel.Value as string : urlPropertyValue as string;
            // With no URL, help is delegated to HelpProvider with no parameter, using the help
            // context set on the button.
            if (string.IsNullOrEmpty(urlString))
            {
                // work-around, need special handling from HelpProvider.
                HelpComponent.HelpProvider.HelpProvider.Executed(button, null);
            }
            else
            {
                var command = new FormDialogHelpCommand();
                // The help command only runs when the button's DataContext is a FormDialogModel
                // and CanExecute allows it. Otherwise nothing happens, but the event is still
                // marked handled.
                if (button.DataContext is FormDialogModel dialogModel && command.CanExecute(dialogModel))
                {
                    command.Execute(dialogModel, button);
                }
            }

            e.Handled = true;
        }


        private static string GetCommandNameByButtonType(FormDialogModel      dialogModel,
		                                                 FormLayoutButtonType type,
		                                                 FormLayoutContainerKind containerKind)
        {
            switch (type)
			{
				case FormLayoutButtonType.CheckOut     : return nameof(FormDialogCheckOutCommand);
                case FormLayoutButtonType.Close        : return containerKind == FormLayoutContainerKind.ModalDialog ? nameof(FormDialogCloseCommand) : nameof(FormDialogClosePaneCommand);
				case FormLayoutButtonType.Save         : return dialogModel != null && dialogModel.FormUsageKind == FormUsageKind.EditQueryFilter ? nameof(FormDialogRunQueryCommand) : nameof(FormDialogSaveCommand);
				case FormLayoutButtonType.Help         : return nameof(FormDialogHelpCommand);
				case FormLayoutButtonType.ResetQueryFilter        : return nameof(FormDialogResetQueryFilterCommand);
				default: throw new NotImplementedException($"The FormLayoutButtonType '{type}' is not supported.");
			}
		}
	}
}
