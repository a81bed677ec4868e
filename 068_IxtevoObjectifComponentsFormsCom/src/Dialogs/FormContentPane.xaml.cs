/*
 * Hosts a form dialog inside a floating dock pane and builds its content from a FormDialogModel
 * layout. When the DataContext changes, the throbber's visibility is bound to IsWorking and the
 * layout is marked as not yet built. On Loaded, the pane restores the maximized state and sizes
 * the floating pane from saved dialog settings, or from the layout's Width and Height. It then
 * builds the layout once, re-centres the pane around any size change and subscribes to culture
 * changes until Unloaded. Each later SizeChanged writes the window's size or maximized state back
 * into the dialog settings, which is where GetInitialSize reads it next time.
 */
using Infragistics.Windows.DockManager;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
   /// <summary>
   /// Interaction logic for FormContentPane.xaml
   /// </summary>
   public partial class FormContentPane : ClosableContentControl
   {
      /// <summary>
      /// Returns null while the DataContext is not a FormDialogModel, so no preferred size is given
      /// before the view model is set.
      /// </summary>
      public override Size? GetInitialSize()
      {
         FormDialogModel? viewModel = DataContext as FormDialogModel;
         return viewModel is null ? null : GetInitialSize(viewModel);
      }

      private Size GetInitialSize(FormDialogModel dialogModel)
      {
         // If reading the settings or computing the pane size throws, the layout's own Width and
         // Height are used instead.
         try
         {
            DialogSettingsViewModel? dialogsettings = DialogSettingsViewModel.GetDialogSettingsViewModel(dialogModel);
            // A zero in either stored dimension counts as no saved size, so for example width 800
            // and height 0 fall back to the default size.
            if (dialogsettings == null || dialogsettings.Height == 0 || dialogsettings.Width == 0) return GetDefaultSize(dialogModel);

            // Saved dimensions are not used directly; they are passed through the main window's
            // CalculateFloatingPaneDialogSize extension.
            return Application.Current.MainWindow.CalculateFloatingPaneDialogSize(dialogsettings.Width, dialogsettings.Height);

         }
         catch
         {
            return GetDefaultSize(dialogModel);
         }
      }

      private Size GetDefaultSize(FormDialogModel dialogModel)
      {
         // Both layout values go through NullableLongToSizeConverter with the current thread
         // culture, and the result is cast straight to double.
         var width = (double)NullableLongToSizeConverter.Instance.Convert(dialogModel.Layout.Properties["Width"].Value, typeof(double), null, System.Threading.Thread.CurrentThread.CurrentCulture);
         var height = (double)NullableLongToSizeConverter.Instance.Convert(dialogModel.Layout.Properties["Height"].Value, typeof(double), null, System.Threading.Thread.CurrentThread.CurrentCulture);
         return new Size(width, height);
      }

      public FormContentPane()
      {
         InitializeComponent();
         // The handler is attached at construction, but OnSizeChanged ignores every event until
         // IsLoaded is true.
         this.SizeChanged += OnSizeChanged;
      }

      /// <summary>
      /// Set only when InitLayout finishes and cleared on every DataContext change, so the next
      /// Loaded rebuilds the layout for the new view model.
      /// </summary>
      private bool _layoutInitialized = false;

      private void ClosableContentControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         FormDialogModel? viewModel = DataContext as FormDialogModel;

         if (viewModel is null)
         {
            return;
         }

         var containerType = viewModel.Layout?.ContainerType;
         // The binding source is the DataContext object itself, so the throbber follows IsWorking
         // of the model that was current when this handler ran.
         BindingHelper.SetBinding(ThrobberGrid, VisibilityProperty, "IsWorking", BindingMode.OneWay, DataContext, BoolToVisibilityConverter.Instance, null);
         _layoutInitialized = false;
      }

      /// <summary>
      /// The order matters: the content grid is generated and bound, the dialog buttons are added
      /// to the layout and then turned into controls, a layout pass is forced, and only then are
      /// the dirty flags cleared.
      /// </summary>
      private void InitLayout()
      {
         FormDialogModel? viewModel = DataContext as FormDialogModel;

         if (viewModel is null)
         {
            return;
         }

         SetupFormDialogFromLayout(viewModel);
         SetupFormDialogLayoutBindings(viewModel);

         DesignerLayoutBuilder.AddDialogButtons(viewModel.FormUsageKind, viewModel.Layout);

         FormWindowHelper.CreateHelpButton(viewModel.Layout, HelpButtonRow);
         FormWindowHelper.CreateCommandButtons(viewModel.FormUsageKind, viewModel.Layout, DialogButtonRow);

         // force layout update
         // --> this will ensure all controls have their size set
         ForceUpdateWpfDesigner();

         // The dirty flags are reset after the build and the forced layout pass, so the freshly
         // built dialog starts out clean.
         viewModel.Layout.ResetIsDirty();
         viewModel.IsDirty = false;

         _layoutInitialized = true;
      }

      private void ClosableContentControl_Loaded(object sender, RoutedEventArgs e)
      {
         FormDialogModel? viewModel = DataContext as FormDialogModel;

         if (viewModel is null)
         {
            return;
         }

         DialogSettingsViewModel? dialogsettings = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);
         if(dialogsettings is not null && dialogsettings.IsMaximized)
         {
            // Reapplies the saved maximized state to the hosting window before the pane is sized.
            UiHelper.TryFindParent<Window>(this).WindowState = WindowState.Maximized;
         }

         // Size and location are read from the enclosing SplitPane before any change, because the
         // re-centring step below needs the old values.
         var splitPane = UiHelper.TryFindParent<SplitPane>(this);
         var currentFloatingSize = XamDockManager.GetFloatingSize(splitPane);
         var currentFloatingLocation = XamDockManager.GetFloatingLocation(splitPane);

         // need to update dialog once it is fully loaded to ensure
         // the actual sizes of all controls are known

         var newFloatingSize = GetInitialSize(viewModel);
         if (newFloatingSize != currentFloatingSize)
         {
            // set & align dimensions to the control containers
            XamDockManager.SetFloatingSize(splitPane, newFloatingSize);
         }

         // The layout is built on the first Loaded after a DataContext change; later Loaded events
         // skip the rebuild.
         if (!_layoutInitialized)
         {
            InitLayout();
         }

         // Keeps the centre fixed. For example, 600x400 at (100,100) grown to 800x500 gives deltas
         // 200 and 100, so the pane moves to (0,50) and its centre stays at (400,300).
         if (currentFloatingLocation != null && newFloatingSize != currentFloatingSize)
         {
            double deltaX = newFloatingSize.Width - currentFloatingSize.Width;
            double deltaY = newFloatingSize.Height - currentFloatingSize.Height;

            var newFloatingLocation = new Point(currentFloatingLocation.Value.X - deltaX / 2, currentFloatingLocation.Value.Y - deltaY / 2);
            XamDockManager.SetFloatingLocation(splitPane, newFloatingLocation);
         }


         // This is paired with the unsubscribe in Unloaded. The manager is a single shared
         // instance, and while subscribed its event holds a reference to this pane.
         LocalizationManager.Instance.CultureChanged += OnLocalizationManagerCultureChanged;

         FormDialogMainContentControl.Focus();
      }

      private void ClosableContentControl_Unloaded(object sender, RoutedEventArgs e)
      {
         LocalizationManager.Instance.CultureChanged -= OnLocalizationManagerCultureChanged;
      }

      private void OnLocalizationManagerCultureChanged(object? sender, EventArgs e)
      {
         FormDialogModel? viewModel = DataContext as FormDialogModel;

         if (viewModel?.Layout is null)
         {
            return;
         }

         // Passes the culture change to the layout, so the built controls can refresh their
         // localized content.
         viewModel.Layout.OnCurrentCultureChanged();
      }

      private void SetupFormDialogFromLayout(FormDialogModel dialogModel)
      {
         // The grid becomes the main content before LayoutBuilder.Generate fills it, and
         // ForceUpdateWpfDesigner later depends on Content being this Grid.
         Grid dialogContent = ControlFactory.CreateGrid(dialogModel.Layout);

         FormDialogMainContentControl.Content = dialogContent;

         LayoutBuilder.Generate(dialogContent, dialogModel, dialogModel.Layout);
      }

      private void ForceUpdateWpfDesigner()
      {
         if (FormDialogMainContentControl.Content is not Grid contentGrid)
         {
            return;
         }

         // Measuring with unbounded space lets every child report its desired size; the grid is
         // then arranged at its current RenderSize and the layout is flushed.
         contentGrid.Measure(new Size(Double.MaxValue, Double.MaxValue));
         contentGrid.Arrange(new Rect(contentGrid.RenderSize));
         contentGrid.UpdateLayout();
      }

      private void SetupFormDialogLayoutBindings(FormDialogModel dialogModel)
      {
         // The pane's IsEnabled follows the layout's IsEnabled property one-way.
         var enabledBinding = new Binding
         {
            Source = dialogModel.Layout,
            Path = new PropertyPath("Properties[IsEnabled].Value"),
            Mode = BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
         };

         _ = BindingOperations.SetBinding(this, ClosableContentControl.IsEnabledProperty, enabledBinding);

         var titleBinding = new Binding
         {
            Source = dialogModel.Layout,
            Path = new PropertyPath("Properties[Title].Value"),
            Mode = BindingMode.OneWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
         };

         // MinWidth and MinHeight come from layout properties through NullableLongToSizeConverter,
         // with 0d as the converter parameter.
         var minWidthBinding = new Binding
         {
            Source = dialogModel.Layout,
            Path = new PropertyPath("Properties[MinWidth].Value"),
            Mode = BindingMode.OneWay,
            Converter = NullableLongToSizeConverter.Instance,
            ConverterParameter = 0d,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
         };

         _ = BindingOperations.SetBinding(this, ClosableContentControl.MinWidthProperty, minWidthBinding);

         var minHeightBinding = new Binding
         {
            Source = dialogModel.Layout,
            Path = new PropertyPath("Properties[MinHeight].Value"),
            Mode = BindingMode.OneWay,
            Converter = NullableLongToSizeConverter.Instance,
            ConverterParameter = 0d,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
         };

         _ = BindingOperations.SetBinding(this, ClosableContentControl.MinHeightProperty, minHeightBinding);

         // The Save-and-New checkbox's visibility combines three inputs through
         // ManyBoolsToVisibilityConverter: AllowSaveAndNew, the reversed IsReadOnly and
         // IsCreateWithFormContext.
         _ = SaveAndNewCheckBox.SetMultiBinding(VisibilityProperty, BindingMode.OneWay, ManyBoolsToVisibilityConverter.Instance, null,
             new Binding[] {
              BindingHelper.CreateBinding("Properties[AllowSaveAndNew].Value", BindingMode.OneWay, dialogModel.Layout, null, null, null),
              BindingHelper.CreateBinding(nameof(dialogModel.IsReadOnly), BindingMode.OneWay, dialogModel, null, BoolToReversedBoolConverter.Instance, null),
              BindingHelper.CreateBinding("IsCreateWithFormContext", BindingMode.OneWay, dialogModel, null, null, null),
             });

      }

      private void ForceUpdateDialogLayout()
      {
         Measure(new Size(Double.MaxValue, Double.MaxValue));
         Arrange(new Rect(RenderSize));
         UpdateLayout();
      }

      private void ContentGrid_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         //allow inner business events to stay executed while working 
         // but prevent to accidentally trigger outer ones (crxx538981)
         if((DataContext as FormDialogModel)?.IsWorking == true)
         {
            // Marking the event handled during the tunnelling preview stops the KeyDown from
            // reaching later handlers, unless they were registered for handled events.
            e.Handled = true;
         }
      }

      private void ScrollViewer_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         //allow inner business events to stay executed while working 
         // but prevent to accidentally trigger outer ones (crxx538981)
         if((DataContext as FormDialogModel)?.IsWorking == true)
         {
            e.Handled = true;
         }
      }

      /// <summary>
      /// Persists the pane's size into the dialog settings. It runs only after load, with a
      /// ViewModel DataContext and existing settings.
      /// </summary>
      public void OnSizeChanged(object sender, SizeChangedEventArgs e)
      {
         if (!IsLoaded)
         {
            return;
         }

         var vm = DataContext as ViewModel;

         if (vm is null)
         {
            return;
         }

         var dialogSetting = DialogSettingsViewModel.GetDialogSettingsViewModel(vm);

         if (dialogSetting == null)
         {
            return;
         }

         // Any exception here, including one from a missing parent window, is swallowed, so saving
         // the size never breaks resizing.
         try
         {
            var window = this.TryFindParent<Window>();
            // When the window is maximized only the flag is stored, so Width and Height keep the
            // last normal size.
            if (window.WindowState == WindowState.Maximized)
            {
               dialogSetting.IsMaximized = true;
            }
            else 
            {
               dialogSetting.IsMaximized = false;
               // The cast truncates, so for example an ActualHeight of 599.6 is stored as 599.
               dialogSetting.Height = (long)(window.ActualHeight);
               dialogSetting.Width = (long)(window.ActualWidth);
            }
         }
         catch { }
      }
   }
}
