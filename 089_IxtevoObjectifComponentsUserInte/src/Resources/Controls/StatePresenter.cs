/*
 * Content control exposing a bitmap for its template to show, plus a default width and height of
 * 16 unless set or styled. Its look comes from a theme style keyed to its own type. ImageSource
 * binds two-way by default, so a binding writes changes back to its source without naming a Mode.
 * Derived types can raise PropertyChanged through FirePropertyChanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class StatePresenter : ContentControl
    {
        #region Public

        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty DefaultWidthProperty =
            DependencyProperty.Register(
                "DefaultWidth",
                typeof(double),
                typeof(StatePresenter),
                new FrameworkPropertyMetadata(16.0));

        public static readonly DependencyProperty DefaultHeightProperty =
            DependencyProperty.Register(
                "DefaultHeight",
                typeof(double),
                typeof(StatePresenter),
                new FrameworkPropertyMetadata(16.0));

        /// <summary>
        /// Typed as BitmapImage, so only bitmaps can be assigned, not other image sources.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register(
                "ImageSource",
                typeof(BitmapImage),
                typeof(StatePresenter),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double DefaultWidth
        {
            get { return (double)GetValue(DefaultWidthProperty); }
            set { SetValue(DefaultWidthProperty, value); }
        }

        public double DefaultHeight
        {
            get { return (double)GetValue(DefaultHeightProperty); }
            set { SetValue(DefaultHeightProperty, value); }
        }

        public BitmapImage ImageSource
        {
            get { return (BitmapImage)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Makes WPF look up a theme style keyed by StatePresenter for the template.
        /// </summary>
        static StatePresenter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(StatePresenter), 
                new FrameworkPropertyMetadata(typeof(StatePresenter)));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises PropertyChanged with this control as sender and the given name; with no
        /// subscribers it does nothing.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
            {
                ((PropertyChangedEventHandler)PropertyChanged.Clone()).Invoke(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        #endregion
    }
}
