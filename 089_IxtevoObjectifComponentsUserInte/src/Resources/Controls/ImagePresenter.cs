/*
 * Provides a content control that holds a bitmap in ImageSource together with a default display
 * size of 140 by 105, all as dependency properties for its template to bind to. ImageSource binds
 * two-way by default, so a value set from the template is written back to the bound source. A
 * PropertyChanged event with a raising helper is declared alongside.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	#region using directives

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Imaging;
    using System.ComponentModel;
	#endregion

	/// <summary>
	/// Simple image dialog, images can be added as source and are then displayed within the content control.
	/// </summary>
	public class ImagePresenter : ContentControl
	{
		#region Public static members

		public static readonly DependencyProperty DefaultWidthProperty = DependencyProperty.Register("DefaultWidth", typeof(double), typeof(ImagePresenter), new FrameworkPropertyMetadata(140.0));
		public static readonly DependencyProperty DefaultHeightProperty = DependencyProperty.Register("DefaultHeight", typeof(double), typeof(ImagePresenter), new FrameworkPropertyMetadata(105.0));

		/// <summary>
		/// No change callback is attached: a new image is only stored and reaches the view through
		/// template bindings.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(BitmapImage), typeof(ImagePresenter), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		#endregion

		#region Public properties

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

		#region Constructors

		static ImagePresenter()
		{
			// Points the default style key at ImagePresenter, so the theme style for this type is
			// applied instead of the ContentControl style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ImagePresenter), new FrameworkPropertyMetadata(typeof(ImagePresenter)));
		}
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; setting a dependency property
        /// does not raise it, so a caller must invoke this with the property name.
        /// </summary>
        protected void FirePropertyChanged(string changedPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(changedPropertyName));
            }
        }

        #endregion private methods
    }
}
