/*
 * Hosts a form whose content is generated at load time from the Layout of a FormDialogModel found
 * in DataContext. Loading builds the content grid from that layout, binds the window's title,
 * enabled state and size limits to layout properties, adds help and command button rows, forces a
 * layout pass, then clears the dirty flags. While the model reports IsWorking, key presses in the
 * content grid and scroll viewer are swallowed, closing is cancelled and a throbber is shown. A
 * culture-change subscription is made in Window_Loaded and removed in Window_Unloaded, so each
 * load must be matched by an unload.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
    public partial class FormDialog : Window
    {
        public FormDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Does nothing unless DataContext is a FormDialogModel. The order matters: the grid must
        /// be generated before ForceUpdateWpfDesigner can measure it, and dialog buttons must be
        /// added to the layout before the command row is built from that same layout.
        /// </summary>
        private void Window_Loaded(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            FormDialogModel formDialogModel = this.DataContext as FormDialogModel;
            if (formDialogModel is null)
            {
                return;
            }

            if (formDialogModel.Layout is not null)
            {
                _ = formDialogModel.Layout.ContainerType;
            }

            SetupFormDialogFromLayout(formDialogModel);

            SetupFormDialogLayoutBindings(formDialogModel);

            // Adds the buttons for this FormUsageKind to the layout, so the CreateCommandButtons
            // call below finds them.
            DesignerLayoutBuilder.AddDialogButtons(formDialogModel.FormUsageKind, formDialogModel.Layout);

            FormWindowHelper.CreateHelpButton(formDialogModel.Layout, this.HelpButtonRow, false);
            FormWindowHelper.CreateCommandButtons(formDialogModel.FormUsageKind, formDialogModel.Layout, this.DialogButtonRow, false);


            //---------------------------------
            // IMPORTANT:
            // This helps to trigger a layouting of the UI, so that all controls are rendered;
            // the WPF Designer shows this screen broken if this is omitted.
            ForceUpdateWpfDesigner();

            // Runs only after all generation and layout steps, so the dialog starts clean no
            // matter what those steps changed on the layout or the model.
            formDialogModel.Layout.ResetIsDirty();
            formDialogModel.IsDirty = false;
            // LocalizationManager.Instance is a shared singleton; its event holds a reference to
            // this window until Window_Unloaded removes the handler.
            LocalizationManager.Instance.CultureChanged += this.OnLocalizationManagerCultureChanged;

            // The binding source is the DataContext object itself, so the throbber follows that
            // model's IsWorking even if the grid's own DataContext differs.
            BindingHelper.SetBinding(this.ThrobberGrid, UIElement.VisibilityProperty, "IsWorking", BindingMode.OneWay, this.DataContext, BoolToVisibilityConverter.Instance);
        }

        private void Window_Unloaded(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            LocalizationManager.Instance.CultureChanged -= this.OnLocalizationManagerCultureChanged;
        }

        /// <summary>
        /// Passes a culture change on to the layout so it can refresh its texts. Nothing happens if
        /// the model or its Layout is missing.
        /// </summary>
        private void OnLocalizationManagerCultureChanged(System.Object sender, System.EventArgs e)
        {
            FormDialogModel formDialogModel = this.DataContext as FormDialogModel;
            if (formDialogModel is null)
            {
                return;
            }
            if (formDialogModel.Layout is null)
            {
                return;
            }

            formDialogModel.Layout.OnCurrentCultureChanged();
        }

        /// <summary>
        /// The root grid is placed into the content control first and then filled by
        /// LayoutBuilder.Generate. The two false flags are passed as they are.
        /// </summary>
        private void SetupFormDialogFromLayout(FormDialogModel dialogModel)
        {
            Grid generatedLayout = ControlFactory.CreateGrid(dialogModel.Layout);
            FormDialogMainContentControl.Content = generatedLayout;
            LayoutBuilder.Generate(generatedLayout, dialogModel, dialogModel.Layout, false, false);
        }

        /// <summary>
        /// Returns early if the content is not a Grid. Measuring against Double.MaxValue gives
        /// every child its unconstrained desired size. Arrange then uses the grid's current
        /// RenderSize at the origin.
        /// </summary>
        private void ForceUpdateWpfDesigner()
        {
            Grid generatedLayout = FormDialogMainContentControl.Content as Grid;
            if (generatedLayout is null)
            {
                return;
            }
            generatedLayout.Measure(new Size(Double.MaxValue,
                                             Double.MaxValue));
            generatedLayout.Arrange(new Rect(generatedLayout.RenderSize));
            generatedLayout.UpdateLayout();
        }

        /// <summary>
        /// Every binding is OneWay from an entry of the layout's Properties indexer. Layout changes
        /// therefore reach the window, but a user resizing the window never writes back into the
        /// layout.
        /// </summary>
        private void SetupFormDialogLayoutBindings(FormDialogModel dialogModel)
        {
            Binding isHostedEnabledBinding = new Binding
            {
                Source = dialogModel.Layout,
                Path = new PropertyPath("Properties[IsEnabled].Value"),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, UIElement.IsEnabledProperty, isHostedEnabledBinding);

            Binding titleBinding = new Binding
            {
                Source = dialogModel.Layout,
                Path = new PropertyPath("Properties[Title].Value"),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, Window.TitleProperty, titleBinding);

            Binding widthBinding = new Binding
            {
                Source = dialogModel.Layout,
                Path = new PropertyPath("Properties[Width].Value"),
                Mode = BindingMode.OneWay,
                Converter = NullableLongToSizeConverter.Instance,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, FrameworkElement.WidthProperty, widthBinding);

            // Differs from the Width binding only by ConverterParameter 0d; the same holds for
            // MinHeight against Height.
            Binding minWidthBinding = new Binding
            {
                Source = dialogModel.Layout,
                Path = new PropertyPath("Properties[MinWidth].Value"),
                Mode = BindingMode.OneWay,
                Converter = NullableLongToSizeConverter.Instance,
                ConverterParameter = 0d,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, FrameworkElement.MinWidthProperty, minWidthBinding);

            Binding heightBinding = new Binding
            {
                Source = dialogModel.Layout,
                Path = new PropertyPath("Properties[Height].Value"),
                Mode = BindingMode.OneWay,
                Converter = NullableLongToSizeConverter.Instance,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, FrameworkElement.HeightProperty, heightBinding);

            Binding minHeightBinding = new Binding
            {
                Source = dialogModel.Layout,
                Path = new PropertyPath("Properties[MinHeight].Value"),
                Mode = BindingMode.OneWay,
                Converter = NullableLongToSizeConverter.Instance,
                ConverterParameter = 0d,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            BindingOperations.SetBinding(this, FrameworkElement.MinHeightProperty, minHeightBinding);

            // Visibility of the save-and-new checkbox is derived from three values by
            // ManyBoolsToVisibilityConverter: AllowSaveAndNew, IsReadOnly inverted so that a
            // writable dialog yields true, and IsCreateWithFormContext.
            BindingHelper.SetMultiBinding(this.SaveAndNewCheckBox, UIElement.VisibilityProperty, BindingMode.OneWay, ManyBoolsToVisibilityConverter.Instance, null,
            BindingHelper.CreateBinding("Properties[AllowSaveAndNew].Value", BindingMode.OneWay, dialogModel.Layout),
            BindingHelper.CreateBinding("IsReadOnly", BindingMode.OneWay, dialogModel, null, BoolToReversedBoolConverter.Instance),
            BindingHelper.CreateBinding("IsCreateWithFormContext", BindingMode.OneWay, dialogModel));
        }

        /// <summary>
        /// The model is read from the sender's DataContext. Marking the event handled in the
        /// preview phase stops the key from reaching child controls and the bubbling KeyDown event.
        /// </summary>
        private void ContentGrid_PreviewKeyDown(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            FrameworkElement owner = sender as FrameworkElement;
            if (owner is null)
            {
                return;
            }

            FormDialogModel dialogModel = owner.DataContext as FormDialogModel;
            if (dialogModel is not null && dialogModel.IsWorking)
            {
                // e.Handled = true  to disallow the keyboard for changing the forms contents while the form is working;
                // e.Handled = false to allow the keyboard for changing the forms contents while the form is working;
                // However the Close button will remain disabled while the form is working because ViewCommand.IsWorking = true during 'generic commands'
                // while it is false while working on 'altered commands'.
                e.Handled = true;
            }
        }

        /// <summary>
        /// IsDialogClosing is set and RemoveActions is called on every close attempt. This includes
        /// an attempt that is cancelled because the model is still working.
        /// </summary>
        private void Window_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            Window owner = sender as Window;
            if (owner is null)
            {
                return;
            }

            FormDialogModel dialogModel = owner.DataContext as FormDialogModel;
            if (dialogModel is not null)
            {
                dialogModel.IsDialogClosing = true;
                if (dialogModel.IsWorking)
                {
                    e.Cancel = true;
                }

                dialogModel.RemoveActions();
            }
        }

        /// <summary>
        /// Same rule as ContentGrid_PreviewKeyDown, but the model is taken from the window's
        /// DataContext instead of the sender's.
        /// </summary>
        private void ScrollViewer_PreviewKeyDown(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            FormDialogModel dialogModel = DataContext as FormDialogModel;
            if (dialogModel is not null && dialogModel.IsWorking)
            {
                e.Handled = true;
            }
        }
    }
}
