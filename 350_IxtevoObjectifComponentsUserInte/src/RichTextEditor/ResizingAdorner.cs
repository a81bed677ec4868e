using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    /// <summary>
    /// Adorner drawn over an Image with four corner thumbs that resize it while keeping the
    /// source's height-to-width ratio; the thumbs stay hidden until the mouse enters the adorner.
    /// </summary>
    public class ResizingAdorner : Adorner
    {
        public delegate void OnSizeChangedEventHandler();

        /// <summary>
        /// Raised after every drag step, not once at the end of a drag, so a handler runs many
        /// times per resize.
        /// </summary>
        public event OnSizeChangedEventHandler OnSizeChanged; // optional event to have information about resizing when its done

        // Initialise the thumbnails
        public ResizingAdorner(Image adornedElement, ControlTemplate thumbTemplate) : base(adornedElement)
        {
            // All four thumbs and the background grid live in this collection; VisualChildrenCount
            // and GetVisualChild read it, so anything drawn must be added here.
            visualChildren = new VisualCollection(this);
            // The transparent background gives the adorner a hit-testable area, so mouse enter and
            // leave fire over the whole image and not only over the thumbs.
            bg = new Grid { Background = Brushes.Transparent };
            visualChildren.Add(bg);
            BuildAdornerCorner(ref topLeft, Cursors.SizeNWSE, thumbTemplate);
            BuildAdornerCorner(ref topRight, Cursors.SizeNESW, thumbTemplate);
            BuildAdornerCorner(ref bottomLeft, Cursors.SizeNESW, thumbTemplate);
            BuildAdornerCorner(ref bottomRight, Cursors.SizeNWSE, thumbTemplate);
            this.bottomLeft.DragDelta += new DragDeltaEventHandler(HandleBottomLeft);
            this.bottomRight.DragDelta += new DragDeltaEventHandler(HandleBottomRight);
            this.topLeft.DragDelta += new DragDeltaEventHandler(HandleTopLeft);
            this.topRight.DragDelta += new DragDeltaEventHandler(HandleTopRight);
            // Taken once from the image source, so later source changes are not followed; a source
            // width of zero gives an infinite or NaN ratio.
            _ratio = adornedElement.Source.Height / adornedElement.Source.Width;
        }

        private Thumb topLeft, topRight, bottomLeft, bottomRight;
        private Grid bg;
        VisualCollection visualChildren;
        double _ratio;

        /// <summary>
        /// Only the horizontal drag is used; height always follows from width and the ratio. With a
        /// ratio of 0.5, dragging 40 to the right from width 200 gives 240 by 120.
        /// </summary>
        void HandleBottomRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            // Ensure that the Width and Height are properly initialized after the resize.
            EnforceSize(adornedElement);
            // The thumb's desired size acts as the minimum width, so the image cannot collapse
            // below one handle.
            adornedElement.Width = Math.Max(adornedElement.Width + args.HorizontalChange, hitThumb.DesiredSize.Width);
            adornedElement.Height = adornedElement.Width * _ratio;

            RaiseOnSizeChanged();
        }
        /// <summary>
        /// A left-hand thumb grows the image when dragged left, hence the subtraction of the
        /// horizontal change.
        /// </summary>
        void HandleBottomLeft(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;
            EnforceSize(adornedElement);
            adornedElement.Width = Math.Max(adornedElement.Width - args.HorizontalChange, hitThumb.DesiredSize.Width);
            adornedElement.Height = adornedElement.Width * _ratio;

            RaiseOnSizeChanged();
        }
        /// <summary>
        /// The top thumbs behave like the bottom ones of the same side; vertical movement is
        /// ignored.
        /// </summary>
        void HandleTopRight(object sender, DragDeltaEventArgs args)
        {
            FrameworkElement adornedElement = this.AdornedElement as FrameworkElement;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            // Ensure that the Width and Height are properly initialized after the resize.
            EnforceSize(adornedElement);
            adornedElement.Width = Math.Max(adornedElement.Width + args.HorizontalChange, hitThumb.DesiredSize.Width);
            adornedElement.Height = adornedElement.Width * _ratio;

            RaiseOnSizeChanged();
        }
        void HandleTopLeft(object sender, DragDeltaEventArgs args)
        {
            // Cast to Image here, unlike the other handlers, which accept any FrameworkElement;
            // the behaviour is the same for an adorned Image.
            Image adornedElement = this.AdornedElement as Image;
            Thumb hitThumb = sender as Thumb;

            if (adornedElement == null || hitThumb == null) return;

            // Ensure that the Width and Height are properly initialized after the resize.
            EnforceSize(adornedElement);
            adornedElement.Width = Math.Max(adornedElement.Width - args.HorizontalChange, hitThumb.DesiredSize.Width);
            adornedElement.Height = adornedElement.Width * _ratio;

            RaiseOnSizeChanged();
        }

        public void RaiseOnSizeChanged()
        {
            if (OnSizeChanged != null) OnSizeChanged();
        }

        // Arrange the Adorners 
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Desired size, not the explicit Width and Height, places the thumbs, so they follow
            // the image after each layout pass.
            double w = AdornedElement.DesiredSize.Width;
            double h = AdornedElement.DesiredSize.Height;

            // Each 10 by 10 thumb is offset by 5 so that it is centred on its corner; for a 200 by
            // 100 image the bottom-right thumb covers 195 to 205 and 95 to 105.
            topLeft.Arrange(new Rect(-5, -5, 10, 10));
            topRight.Arrange(new Rect(w - 5, -5, 10, 10));
            bottomLeft.Arrange(new Rect(-5, h - 5, 10, 10));
            bottomRight.Arrange(new Rect(w - 5, h - 5, 10, 10));

            // The background reaches 5 past each edge so that it also covers the parts of the
            // thumbs that stick out.
            bg.Arrange(new Rect(-5, -5, w + 10, h + 10));

            return finalSize;
        }

        // Helper method to instantiate the corner Thumbs, set the Cursor property, 
        // set some appearance specific properties, and add the elements to the visual tree.
        private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor, ControlTemplate thumbTemplate)
        {
            // Guards against replacing a thumb that already exists and adding it to the visual
            // collection a second time.
            if (cornerThumb != null) return;

            cornerThumb = new Thumb();
            cornerThumb.Cursor = customizedCursor;
            cornerThumb.Template = thumbTemplate;
            cornerThumb.Height = cornerThumb.Width = 10;
            cornerThumb.Background = new SolidColorBrush(Colors.Transparent);
            cornerThumb.Visibility = Visibility.Hidden;

            this.visualChildren.Add(cornerThumb);
        }

        // This method ensures that the Widths and Heights are initialized.  Sizing to content produces
        // Width and Height values of Double.NaN.  Because this Adorner explicitly resizes, the Width and Height
        // need to be set first.  It also sets the maximum size of the adorned element to the size of the element it is in.
        private void EnforceSize(FrameworkElement adornedElement)
        {
            // Equals is used because NaN == NaN is false; an auto-sized element reports NaN until
            // an explicit size is set.
            if (adornedElement.Width.Equals(Double.NaN))
                adornedElement.Width = adornedElement.DesiredSize.Width;
            if (adornedElement.Height.Equals(Double.NaN))
                adornedElement.Height = adornedElement.DesiredSize.Height;

            FrameworkElement parent = adornedElement.Parent as FrameworkElement;
            if (parent != null)
            {
                // Caps the image at the parent's current size, so later drags are clamped by
                // MaxWidth and MaxHeight even though the handlers compute larger values.
                adornedElement.MaxHeight = parent.ActualHeight;
                adornedElement.MaxWidth = parent.ActualWidth;
            }
        }
        // Override the VisualChildrenCount and GetVisualChild properties to interface with 
        // the adorner's visual collection.
        protected override int VisualChildrenCount { get { return visualChildren.Count; } }
        protected override Visual GetVisualChild(int index) { return visualChildren[index]; }


        protected override void OnMouseEnter(MouseEventArgs e)
        {
            topLeft.Visibility = Visibility.Visible;
            topRight.Visibility = Visibility.Visible;
            bottomLeft.Visibility = Visibility.Visible;
            bottomRight.Visibility = Visibility.Visible;

            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            topLeft.Visibility = Visibility.Hidden;
            topRight.Visibility = Visibility.Hidden;
            bottomLeft.Visibility = Visibility.Hidden;
            bottomRight.Visibility = Visibility.Hidden;

            base.OnMouseLeave(e);
        }
    }
}
