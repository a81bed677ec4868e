using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    public static class FocusHelper
    {
        /// <summary>
        /// Gives the element logical and keyboard focus once the dispatcher reaches input
        /// priority, so an element in a popup or a template that is only being shown can take it.
        /// </summary>
        public static void Focus(UIElement element)
        {
            element.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                element.Focus();
                Keyboard.Focus(element);
            }));
        }
    }
}
