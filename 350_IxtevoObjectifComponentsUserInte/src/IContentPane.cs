using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls
{
    /// <summary>
    /// Implementers report a starting window size. Callers must handle the null result of
    /// GetInitialSize.
    /// </summary>
    public interface IContentPane
    {
        /// <summary>
        /// Called when a new content pane content has been requested. The interface dynamically
        /// calculates the initial window size for the case the window is maximized or unmaximized.
        /// If there is no value then the command assumes that it has been called for a change
        /// with the same initial size (document switch).
        /// </summary>
        Size? GetInitialSize();
    }
}
