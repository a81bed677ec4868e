/*
 * Draws a 2-pixel gray rectangle over the whole render size of the adorned element to mark a drop
 * target. The constructor adds the adorner to the given layer at once, and the frame stays until
 * Detach removes it. Hit testing is off so the frame does not catch input meant for the element
 * below, and the frozen pen is shared by all instances.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Adorners
{
    /// <summary>
    /// The frame around an item that a dragged view drops into. Without an adorner layer nothing
    /// is shown.
    /// </summary>
    public class ViewDropIntoAdorner : Adorner
    {
        private static readonly Pen FramePen = CreatePen();
        private readonly AdornerLayer _adornerLayer;

        public ViewDropIntoAdorner(UIElement adornedElement, AdornerLayer adornerLayer)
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

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(null, FramePen, new Rect(AdornedElement.RenderSize));
        }

        private static Pen CreatePen()
        {
            var pen = new Pen(System.Windows.Media.Brushes.Gray, 2);
            pen.Freeze();
            return pen;
        }
    }
}
