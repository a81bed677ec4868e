using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Adorners
{
    /// <summary>
    /// The line that marks where a dropped view goes: before the adorned item when isInFirstHalf,
    /// after it otherwise; across the item when the items are stacked vertically, along its side
    /// when they run horizontally. Without an adorner layer nothing is shown.
    /// </summary>
    public class ViewInsertionAdorner : Adorner
    {
        private static readonly Pen LinePen = CreatePen();
        private readonly bool _isSeparatorHorizontal;
        private readonly bool _isInFirstHalf;
        private readonly AdornerLayer _adornerLayer;

        public ViewInsertionAdorner(bool isSeparatorHorizontal, bool isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _isSeparatorHorizontal = isSeparatorHorizontal;
            _isInFirstHalf = isInFirstHalf;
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
            var size = AdornedElement.RenderSize;
            if (_isSeparatorHorizontal)
            {
                var y = _isInFirstHalf ? 0 : size.Height;
                drawingContext.DrawLine(LinePen, new Point(0, y), new Point(size.Width, y));
            }
            else
            {
                var x = _isInFirstHalf ? 0 : size.Width;
                drawingContext.DrawLine(LinePen, new Point(x, 0), new Point(x, size.Height));
            }
        }

        private static Pen CreatePen()
        {
            var pen = new Pen(System.Windows.Media.Brushes.Gray, 2);
            pen.Freeze();
            return pen;
        }
    }
}
