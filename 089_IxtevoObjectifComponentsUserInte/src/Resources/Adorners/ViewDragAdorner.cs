using System.Windows;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Adorners
{
    /// <summary>
    /// The adorner that follows a dragged view; Detach takes it off its adorner layer.
    /// </summary>
    public class ViewDragAdorner : Adorner
    {
        private readonly AdornerLayer _adornerLayer;

        public ViewDragAdorner(UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            IsHitTestVisible = false;
            _adornerLayer?.Add(this);
        }

        public void Detach()
        {
            _adornerLayer?.Remove(this);
        }
    }
}
