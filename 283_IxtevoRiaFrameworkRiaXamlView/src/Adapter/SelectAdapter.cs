using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.SelectStateMachine;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
    /// <summary>
    /// Adapter to create paremeter object for <see cref="SemanticEvents.PreviewMouseLeftButtonDown"/>,
    /// <see cref="SemanticEvents.PreviewMouseLeftButtonUp"/>, <see cref="SemanticEvents.MouseDoubleClick"/>, <see cref="SemanticEvents.GotFocus"/>,
    /// <see cref="SemanticEvents.SelectedItemChanged"/>, <see cref="SemanticEvents.SelectionChanged"/>, <see cref="SemanticEvents.KeyDown"/>
    /// for <see cref="SelectStateMachine"/>
    /// </summary>
    public class SelectAdapter : BaseAdapter
    {
        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            // Events this adapter does not list return a bare base object, never null.
            var parmas = new BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.PreviewMouseLeftButtonDown:
                case SemanticEvents.MouseLeftButtonDown:
                    parmas = CreatePreviewLeftButtonDownParams(sender, e);
                    break;
                case SemanticEvents.PreviewMouseLeftButtonUp:
                    parmas = CreatePreviewLeftButtonUpParams(sender, e);
                    break;
                case SemanticEvents.PreviewMouseDoubleClick:
                case SemanticEvents.MouseDoubleClick:
                    parmas = CreateDoubleClickParams(sender, e);
                    break;
                case SemanticEvents.GotFocus:
                    parmas = CreateGotFocusParams(sender, e);
                    break;
                case SemanticEvents.SelectedItemChanged:
                    parmas = CreateSelectedItemChangedParams(sender, e);
                    break;
                case SemanticEvents.SelectionChanged:
                    parmas = CreateSelectionChangedParams(sender, e);
                    break;
                case SemanticEvents.KeyDown:
                    parmas = CreateKeyDownParams(sender, e);
                    break;
            }

            return parmas;
        }

        /// <summary>
        /// Create pre-defined <see cref="PreviewLeftButtonDownEventParams"/> for semantic event
        /// <see cref="SemanticEvents.PreviewMouseLeftButtonDown"/> with assigning base parameters and <see cref="SelectViewModelProperty"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        public BaseSemanticEventParams CreatePreviewLeftButtonDownParams(object sender, RoutedEventArgs e)
        {
            PreviewLeftButtonDownEventParams parmas = this.CreateBaseParams<PreviewLeftButtonDownEventParams>(sender, e);
            // The container comes from the main window when it has a ViewModel context, so it is
            // usually the application-wide model rather than the nearest enclosing one.
            parmas.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

         
            // ViewModel stays null when the original source is not a FrameworkElement (for example
            // a text run) or its DataContext is not a ViewModel.
            if (e.OriginalSource is FrameworkElement originalSource)
            {
                parmas.ViewModel = originalSource.DataContext as ViewModel;
            }

            return parmas;
        }

        /// <summary>
        /// Create pre-defined <see cref="PreviewLeftButtonUpEventParams"/> for semantic event
        /// <see cref="SemanticEvents.PreviewMouseLeftButtonUp"/> with assigning base parameters and <see cref="SelectViewModelProperty"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        public BaseSemanticEventParams CreatePreviewLeftButtonUpParams(object sender, RoutedEventArgs e)
        {
            PreviewLeftButtonUpEventParams parmas = this.CreateBaseParams<PreviewLeftButtonUpEventParams>(sender, e);
            parmas.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

         
            if (e.OriginalSource is FrameworkElement originalSource)
            {
                parmas.ViewModel = originalSource.DataContext as ViewModel;
            }
            // Only button up passes the raw original source on, so handlers can inspect the exact
            // visual that was released over.
            parmas.OriginalSource = e.OriginalSource;

            return parmas;
        }

        /// <summary>
        /// Create pre-defined <see cref="GotFocusEventParams"/> for semantic event
        /// <see cref="SemanticEvents.GotFocus"/> with assigning base parameters and <see cref="SelectViewModelProperty"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        public BaseSemanticEventParams CreateGotFocusParams(object sender, RoutedEventArgs e)
        {
            GotFocusEventParams parmas = this.CreateBaseParams<GotFocusEventParams>(sender, e);
            parmas.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

         
            if (e.OriginalSource is FrameworkElement originalSource)
            {
                parmas.ViewModel = originalSource.DataContext as ViewModel;
            }

            return parmas;
        }

        /// <summary>
        /// Create pre-defined <see cref="PreviewDoubleClickEventParams"/> for semantic event
        /// <see cref="SemanticEvents.MouseDoubleClick"/> with assigning base parameters and <see cref="SelectViewModelProperty"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        public BaseSemanticEventParams CreateDoubleClickParams(object sender, RoutedEventArgs e)
        {
            PreviewDoubleClickEventParams parmas = this.CreateBaseParams<PreviewDoubleClickEventParams>(sender, e);

         
            // Double click also records the sender's model, which may differ from the model of the
            // inner element that was hit.
            if (sender is FrameworkElement fwsender)
            {
                parmas.SenderViewModel = fwsender.DataContext as ViewModel;
            }

            parmas.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

         
            if (e.OriginalSource is FrameworkElement originalSource)
            {
                parmas.ViewModel = originalSource.DataContext as ViewModel;
            }

            return parmas;
        }

        /// <summary>
        /// Create pre-defined <see cref="KeyDownEventParams"/> for semantic event
        /// <see cref="SemanticEvents.KeyDown"/> with assigning base parameters, <see cref="SelectViewModelProperty"/> and <see cref="KeyDownEventParams.Key"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        public BaseSemanticEventParams CreateKeyDownParams(object sender, RoutedEventArgs e)
        {
            KeyDownEventParams parmas = this.CreateBaseParams<KeyDownEventParams>(sender, e);

            // Key stays at its default when the arguments are not keyboard arguments; no container
            // model is set for key presses.
            if (e is KeyEventArgs keyEventArgs)
            {
                parmas.Key = keyEventArgs.Key;
            }

            if (e.OriginalSource is FrameworkElement originalSource)
            {
                parmas.ViewModel = originalSource.DataContext as ViewModel;
            }

            return parmas;
        }

        /// <summary>
        /// Create pre-defined <see cref="SelectedItemChangedEventParams"/> for semantic event
        /// <see cref="SemanticEvents.SelectedItemChanged"/> with assigning base parameters and <see cref="SelectViewModelProperty"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        public BaseSemanticEventParams CreateSelectedItemChangedParams(object sender, RoutedEventArgs e)
        {
            SelectedItemChangedEventParams parmas = this.CreateBaseParams<SelectedItemChangedEventParams>(sender, e);
            parmas.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

         
            // Hard cast: this throws unless the event carries RoutedPropertyChangedEventArgs of
            // object, as a tree view's selected-item change does. A null or non-ViewModel new
            // value leaves ViewModel null.
            parmas.ViewModel = ((RoutedPropertyChangedEventArgs<object>)e).NewValue as ViewModel;

            return parmas;
        }

        /// <summary>
        /// Create pre-defined <see cref="SelectionChangedEventParams"/> for semantic event
        /// <see cref="SemanticEvents.SelectionChanged"/> with assigning base parameters and <see cref="SelectViewModelProperty"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        public BaseSemanticEventParams CreateSelectionChangedParams(object sender, RoutedEventArgs e)
        {
            SelectionChangedEventParams parmas = this.CreateBaseParams<SelectionChangedEventParams>(sender, e);

         
            // Takes the selector's current SelectedItem, not the added items of the event, so with
            // multiple selection only one item is reported.
            if (e.OriginalSource is Selector originalSource)
            {
                parmas.ViewModel = originalSource.SelectedItem as ViewModel;
            }

            return parmas;
        }

        private static ViewModel GetContainerViewModel(object originalSource)
        {
            ViewModel containerViewModel = null;

            // The main window wins whenever its DataContext is a ViewModel; the element's root is
            // consulted only as a fallback.
            if (Application.Current?.MainWindow is not null && Application.Current.MainWindow.DataContext is not null)
            {
                containerViewModel = Application.Current.MainWindow.DataContext as ViewModel;
            }

            if (containerViewModel is null && originalSource is FrameworkElement originalSourceFramework)
            {
                // Fallback for elements shown outside the main window, or when the main window has
                // no ViewModel context. Result is null when neither source yields a ViewModel.
                containerViewModel = GetRootElement(originalSourceFramework).DataContext as ViewModel;
            }

            return containerViewModel;
        }
    }
}
