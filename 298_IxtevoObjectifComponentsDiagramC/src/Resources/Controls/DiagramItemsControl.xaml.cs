/*
 * Positions items on a Canvas by binding each container's Canvas.Left and Canvas.Top to the item's
 * X and Y, but only when the item's type exposes readable properties with those names.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Controls
{
    public class DiagramItemsControl : ItemsControl
    {
        bool _posXPresent = false;
        bool _posYPresent = false;

        protected override DependencyObject GetContainerForItemOverride()
        {
            var cp = new ContentPresenter();

            if (_posXPresent)
                cp.SetBinding(Canvas.LeftProperty, "X");
            if (_posYPresent)
                cp.SetBinding(Canvas.TopProperty, "Y");

            return cp;
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Always returns false so that a ContentPresenter is generated for the item; the two
            // flags hold only the result for the last item checked, and
            // GetContainerForItemOverride then reads them.
            _posXPresent = item.GetType().GetProperty("X") is PropertyInfo pi && pi.CanRead;
            _posYPresent = item.GetType().GetProperty("Y") is PropertyInfo pi2 && pi2.CanRead;
            return false;
        }
    }
}
