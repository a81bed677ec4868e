/*
 * Defines the handler signature: a sender object plus RequestAdorningEditorRoutedEventArgs.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions
{
    using System.Windows;

    public delegate void RequestAdorningEditorRoutedEventHandler(object sender, RequestAdorningEditorRoutedEventArgs e);
}
