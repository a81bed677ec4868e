/*
 * Draws a gray line marking a drop position over an element, on the adorner layer it is given. The
 * constructor adds the adorner to that layer at once and Detach removes it, so each instance
 * should be detached once it is no longer needed. OnRender picks the line from the element's
 * render size and IsInFirstHalf.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor.DragDropHelper
{
    /// <summary>
    /// The line that marks where a dropped item goes: before the adorned item when IsInFirstHalf,
    /// after it otherwise; across the item when the items are stacked vertically, along its side
    /// when they run horizontally.
    /// </summary>
    public class InsertionAdorner : Adorner
    {
        /// <summary>
        /// One pen serves every instance; freezing it makes it unmodifiable.
        /// </summary>
        private static readonly Pen LinePen = CreatePen();
        private readonly bool _isSeparatorHorizontal;
        private readonly AdornerLayer _adornerLayer;

        public InsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _isSeparatorHorizontal = isSeparatorHorizontal;
            IsInFirstHalf = isInFirstHalf;
            _adornerLayer = adornerLayer;
            // Keeps the line from receiving mouse input, so hit tests during a drag reach the
            // elements underneath it.
            IsHitTestVisible = false;
            _adornerLayer.Add(this);
        }

        public bool IsInFirstHalf { get; set; }

        public void Detach()
        {
            _adornerLayer.Remove(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var size = AdornedElement.RenderSize;
            Point start;
            Point end;
            if (_isSeparatorHorizontal)
            {
                // For a 30-high element, the first half draws along the top edge (y = 0);
                // otherwise along the bottom edge (y = 30).
                var y = IsInFirstHalf ? 0 : size.Height;
                start = new Point(0, y);
                end = new Point(size.Width, y);
            }
            else
            {
                var x = IsInFirstHalf ? 0 : size.Width;
                start = new Point(x, 0);
                end = new Point(x, size.Height);
            }

            drawingContext.DrawLine(LinePen, start, end);
        }

        private static Pen CreatePen()
        {
            var pen = new Pen(Brushes.Gray, 2);
            pen.Freeze();
            return pen;
        }
    }
}
