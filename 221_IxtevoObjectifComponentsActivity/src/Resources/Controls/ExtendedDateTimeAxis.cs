/*
 * Extends a timeline date-time axis so that each template application swaps in a fresh thumb
 * inside the template's ThumbCanvasElement canvas and keeps that canvas unclipped. The base
 * class's private canvas and thumb fields are reached by name through ReflectionHelper.
 * UpdateThumb is also internal, so it is invoked through reflection.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System;

    using Infragistics.Controls.Timelines;


    public class ExtendedDateTimeAxis : DateTimeAxis
    {
        /// <summary>
        /// ReflectionHelper walks up the type hierarchy to find _rootCanvas, so a field declared on
        /// a base class is found. It throws ArgumentOutOfRangeException if no field by that name
        /// exists.
        /// </summary>
        internal Canvas RootCanvas
        {
            get
            {
                return (Canvas)this.GetFieldValue("_rootCanvas");
            }
            set
            {
                this.SetFieldValue("_rootCanvas", value);
            }
        }

        /// <summary>
        /// Same mechanism as RootCanvas, applied to the base class's _thumb field.
        /// </summary>
        internal AxisThumb Thumb
        {
            get
            {
                return (AxisThumb)this.GetFieldValue("_thumb");
            }
            set
            {
                this.SetFieldValue("_thumb", value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Detaches the old thumb and the SizeChanged handler from whatever canvas the field
            // currently holds. A reapplied template then leaves no stale thumb in the old canvas
            // and no duplicate handler.
            if (RootCanvas != null)
            {
                if (Thumb != null && RootCanvas.Children.Contains(Thumb))
                {
                    RootCanvas.Children.Remove(Thumb);
                }

                RootCanvas.SizeChanged -= this.RootCanvas_SizeChanged;
            }

            // If the template has no Canvas named ThumbCanvasElement, the field becomes null and
            // no handler is attached.
            RootCanvas = this.GetTemplateChild("ThumbCanvasElement") as Canvas;

            if (RootCanvas != null)
            {
                RootCanvas.SizeChanged += this.RootCanvas_SizeChanged;
            }

            // A new thumb is created on every template application. ThumbStyle is assigned only
            // when it is non-null.
            Thumb = new AxisThumb();

            if (ThumbStyle != null)
            {
                Thumb.Style = ThumbStyle;
            }

            // reflection is used as the updatethumb method is internal.
            typeof(TimelineAxis).GetMethod("UpdateThumb", BindingFlags.Instance | BindingFlags.NonPublic)
                                .Invoke(this, null);
        }

        /// <summary>
        /// Removes the clipping of the element, so the tooltip of the bars doesn't get clipped.
        /// </summary>
        private void RootCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Runs on every resize, so the clip is cleared again each time the canvas size
            // changes.
            RootCanvas.Clip = null;
        }
    }
}
