using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>Popup control with movable anchor position (according to parent window).</summary>
    public class AnchoredPopup : Popup
    {
        /// <see cref="Popup"/>
        public AnchoredPopup()
        {
            // OnUnloaded detaches the window's handlers, and each later load attaches them again.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private Window? _window;

        /// <summary>
        /// Обработка события Loaded.
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _window = Window.GetWindow(this);
            // With no owning window, nothing is subscribed and the popup keeps its position when
            // the window moves.
            if (_window == null)
            {
                return;
            }
            // Moving or resizing the window shifts the placement target on screen, while a Popup
            // otherwise stays where it opened.
            _window.LocationChanged += UpdatePopupLocation;
            _window.SizeChanged += UpdatePopupLocation;
        }
        /// <summary>
        /// Обновляет положение Popup относительно родительского окна.
        /// </summary>
        /// <param name="sender">Объект, который вызвал событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void UpdatePopupLocation(object? sender, EventArgs e)
        {
            // Setting the same value again raises no change, so the offset is moved by one and
            // back to make the popup recompute its placement; for example, 10 becomes 11 and then
            // 10.
            var offset = HorizontalOffset;
            HorizontalOffset = offset + 1;
            HorizontalOffset = offset;
        }

        /// <summary>
        /// Обработка события Unloaded.
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stop handling new events after unloading
                _window!.LocationChanged -= UpdatePopupLocation;
                _window.SizeChanged -= UpdatePopupLocation;
            }
            catch (System.Exception ex)
            {
                // Errors while detaching are logged as a warning instead of leaving the Unloaded
                // handler.
                OutputProvider.Instance.LogWarning($"An error occurred while handling the Unloaded event: {ex.Message}");
            }
        }
    }
}
