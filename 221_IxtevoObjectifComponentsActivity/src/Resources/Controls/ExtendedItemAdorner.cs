namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Represents a class for a adorner item used in the gantt chart 
    /// </summary>
    public class ExtendedItemAdorner : Border
    {
        /// <summary>
        /// The <see cref="DependencyProperty"/> for the <see cref="SelectedBackgroundBrush"/> property
        /// </summary>
        public static readonly DependencyProperty SelectedBackgroundBrushProperty =
            DependencyProperty.Register(
                "SelectedBackgroundBrush",
                typeof(Brush),
                typeof(ExtendedItemAdorner),
                new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Gets or sets the selected <see cref="Brush"/>
        /// </summary>
        public Brush SelectedBackgroundBrush
        {
            get
            {
                return (Brush)this.GetValue(SelectedBackgroundBrushProperty);
            }
            set
            {
                this.SetValue(SelectedBackgroundBrushProperty, value);
            }
        }
    }
}
