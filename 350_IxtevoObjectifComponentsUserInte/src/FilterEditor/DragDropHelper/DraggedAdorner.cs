/*
 * Draws a drag-and-drop preview that follows the pointer above the adorned element. The
 * constructor builds the preview from the data and the template and adds itself to the given
 * adorner layer at once. Callers then move it with SetPosition, and call Detach to take it off the
 * layer when the drag ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor.DragDropHelper
{
    /// <summary>
    /// The half-transparent preview of the dragged item, drawn with the drag template in an adorner
    /// layer and moved with the pointer by SetPosition.
    /// </summary>
    public class DraggedAdorner : Adorner
    {
        private readonly ContentPresenter _contentPresenter;
        private readonly AdornerLayer _adornerLayer;
        private double _left;
        private double _top;

        public DraggedAdorner(object dragDropData, DataTemplate dragDropTemplate, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            _adornerLayer = adornerLayer;
            _contentPresenter = new ContentPresenter
            {
                Content = dragDropData,
                ContentTemplate = dragDropTemplate,
                Opacity = 0.7
            };
            // The preview takes no hit tests, so elements under the pointer still receive the drag
            // events.
            IsHitTestVisible = false;
            AddVisualChild(_contentPresenter);
            _adornerLayer.Add(this);
        }

        public void SetPosition(double left, double top)
        {
            _left = left;
            _top = top;
            // Update makes the layer ask for GetDesiredTransform again, which applies the new
            // offset.
            _adornerLayer?.Update(AdornedElement);
        }

        public void Detach()
        {
            _adornerLayer.Remove(this);
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return _contentPresenter;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _contentPresenter.Measure(constraint);
            return _contentPresenter.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Arranged at the origin; the position comes only from the translation in
            // GetDesiredTransform.
            _contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The offset is measured from the adorned element's top-left corner. For example,
            // SetPosition(10, 20) draws the preview 10 units right of it and 20 units down.
            result.Children.Add(new TranslateTransform(_left, _top));
            return result;
        }
    }
}
