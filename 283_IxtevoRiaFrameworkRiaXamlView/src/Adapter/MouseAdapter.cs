using System.Windows;
using System.Windows.Input;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.BaseSemanticStateMachine;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.MouseStateMachine;

namespace Ixtevo.RiaFramework.RiaXamlView.Adapter
{
    /// <summary>
    /// Builds parameters only for PreviewMouseDown; every other event yields an empty base object.
    /// </summary>
    public class MouseAdapter : BaseAdapter
    {
        #region Properties

        #endregion Properties

        #region Public and internal methods

        /// <inheritdoc />
        public override BaseSemanticEventParams CreateEventParams(SemanticEvents semanticEvent, object sender, RoutedEventArgs e)
        {
            var parmas = new BaseSemanticEventParams();
            switch (semanticEvent)
            {
                case SemanticEvents.PreviewMouseDown:
                    parmas = CreatePreviewMouseDownParams(sender, e);
                    break;
                default:
                    break;
            }

            return parmas;
        }

        #endregion Public and internal methods

        #region SemanticEvents

        /// <summary>
        /// Create pre-defined <see cref="PreviewMouseDownEventParams"/> for semantic event
        /// <see cref="SemanticEvents.PreviewMouseDown"/> with assigning base parameters and <see cref="HoverViewModelProperty"/> values from
        /// base parameter values <br/>
        /// Override this method to add additional parameter for the semantic event
        /// </summary>
        /// <param name="sender"> Source object for the emitted event</param>
        /// <param name="e"> Event arguments</param>
        /// <returns> Parameters for the semantic event</returns>
        private BaseSemanticEventParams CreatePreviewMouseDownParams(object sender, RoutedEventArgs e)
        {
            PreviewMouseDownEventParams parmas = this.CreateBaseParams<PreviewMouseDownEventParams>(sender, e);
            parmas.ContainerViewModel = GetContainerViewModel(e.OriginalSource);

            if (e.OriginalSource is FrameworkElement originalSource)
            {
                parmas.ViewModel = originalSource.DataContext as ViewModel;
            }

            // Non-button mouse arguments leave MouseButton at its default.
            MouseButtonEventArgs mouseEventArgs = e as MouseButtonEventArgs;
            if (mouseEventArgs != null)
            {
                //! Somehow the XButton1 is mapped to MouseButtonState.Forward on click event and XButton2 is mapped MouseButtonState.Backward
                if (mouseEventArgs.XButton1 == MouseButtonState.Pressed)
                {
                    // XButton1 is checked first, so if both extra buttons are held the event
                    // reports MouseButton4.
                    parmas.MouseButton = SemanticMouseButton.XButton1;
                }
                else if (mouseEventArgs.XButton2 == MouseButtonState.Pressed)
                {
                    parmas.MouseButton = SemanticMouseButton.XButton2;
                }
            }

            return parmas;
        }

        private static ViewModel GetContainerViewModel(object originalSource)
        {
            ViewModel containerViewModel = null;

            // Unlike the select adapter this checks only that a main window exists; a null
            // DataContext still gives null and moves on to the fallback below.
            if (Application.Current?.MainWindow is not null)
            {
                containerViewModel = Application.Current.MainWindow.DataContext as ViewModel;
            }

            if (containerViewModel is null && originalSource is FrameworkElement originalSourceFramework)
            {
                containerViewModel = GetRootElement(originalSourceFramework).DataContext as ViewModel;
            }

            return containerViewModel;
        }

        #endregion SemanticEvents
    }
}
