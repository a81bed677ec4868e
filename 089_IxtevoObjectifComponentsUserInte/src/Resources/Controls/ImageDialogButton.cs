/*
 * Provides a button that shows and edits a bitmap held in ImageSource, which binds two-way by
 * default, so changes made here flow back to the bound source. Each new ImageSource is copied into
 * InternalImageSource and announced through PropertyChanged, giving the template a second property
 * to display. A class-level command binding lets ResetImageSourceCommand replace the image with an
 * empty BitmapImage. A preview mouse-up handler runs the command of an inner TransparentButton
 * directly and marks the event handled. When a template is applied, ShowDefaultImage is switched
 * on if a default image exists or the stereotype icon is requested.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	#region using directives

	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.ComponentModel;
	using System.Windows.Input;

	#endregion

	/// <summary>
	/// Button to select a new image source.
	/// </summary>
	public class ImageDialogButton : Button, INotifyPropertyChanged
	{
		#region Public static members

		/// <summary>
		/// Created in the static constructor and bound there to ResetImageSourceCommandExecuted for
		/// the whole class, so an instance needs no command binding of its own.
		/// </summary>
		public static readonly RoutedCommand ResetImageSourceCommand;

		/// <summary>
		/// The defaults of 140 and 105 keep a 4:3 ratio (140 / 105 = 1.33).
		/// </summary>
		public static readonly DependencyProperty DefaultWidthProperty = DependencyProperty.Register("DefaultWidth", typeof(double), typeof(ImageDialogButton), new FrameworkPropertyMetadata(140.0));
		public static readonly DependencyProperty DefaultHeightProperty = DependencyProperty.Register("DefaultHeight", typeof(double), typeof(ImageDialogButton), new FrameworkPropertyMetadata(105.0));

		/// <summary>
		/// Two-way by default; OnImageSourceChanged mirrors each new value into
		/// InternalImageSource.
		/// </summary>
		public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource", typeof(BitmapImage), typeof(ImageDialogButton), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnImageSourceChanged)));
		public static readonly DependencyProperty InternalImageSourceProperty = DependencyProperty.Register("InternalImageSource", typeof(BitmapImage), typeof(ImageDialogButton), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty DefaultImageProperty = DependencyProperty.Register("DefaultImage", typeof(BitmapImage), typeof(ImageDialogButton), new UIPropertyMetadata(null));

		public static readonly DependencyProperty StereoTypeHierarchyProperty = DependencyProperty.Register("StereoTypeHierarchy", typeof(string), typeof(ImageDialogButton), new UIPropertyMetadata(null));

		public static readonly DependencyProperty ShowDefaultStereoTypeIconProperty = DependencyProperty.Register("ShowDefaultStereoTypeIcon", typeof(bool), typeof(ImageDialogButton), new PropertyMetadata(false));

		public static readonly DependencyProperty ShowDefaultImageProperty = DependencyProperty.Register("ShowDefaultImage", typeof(bool), typeof(ImageDialogButton), new PropertyMetadata(false));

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

		public BitmapImage InternalImageSource
		{
			get { return (BitmapImage)GetValue(InternalImageSourceProperty); }
			set { SetValue(InternalImageSourceProperty, value); }
		}

		public BitmapImage DefaultImage
		{
			get { return (BitmapImage)GetValue(DefaultImageProperty); }
			set { SetValue(DefaultImageProperty, value); }
		}

		public string StereoTypeHierarchy
		{
			get { return (string) GetValue(StereoTypeHierarchyProperty);}
			set { SetValue(StereoTypeHierarchyProperty, value);}
		}

		public bool ShowDefaultStereoTypeIcon
		{
			get { return (bool)GetValue(ShowDefaultStereoTypeIconProperty); }
			set { SetValue(ShowDefaultStereoTypeIconProperty, value); }
		}

		public bool ShowDefaultImage
		{
			get { return (bool)GetValue(ShowDefaultImageProperty); }
			set { SetValue(ShowDefaultImageProperty, value); }
		}
		#endregion

		#region Private static methods

		private static void OnImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			ImageDialogButton imgDlgBtn = (ImageDialogButton)sender;
			// The boxed values are compared by reference, so only a different BitmapImage instance
			// is mirrored.
			if (e.NewValue != e.OldValue)
			{
				imgDlgBtn.InternalImageSource = (BitmapImage)e.NewValue;
				// Setting a dependency property does not raise INotifyPropertyChanged, so the
				// change is announced by name for listeners that observe this object through
				// PropertyChanged.
				imgDlgBtn.FirePropertyChanged("InternalImageSource");
			}
		}

		#endregion

		#region Constructors

		static ImageDialogButton()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageDialogButton), new FrameworkPropertyMetadata(typeof(ImageDialogButton)));

			// The owner type ties the command to ImageDialogButton; the class binding below lets
			// every instance handle it.
			ResetImageSourceCommand = new RoutedCommand("ResetImageSourceCommand", typeof(ImageDialogButton));

			CommandBinding commandBinding = new CommandBinding
			{
				Command = ImageDialogButton.ResetImageSourceCommand
			};

			commandBinding.Executed += new ExecutedRoutedEventHandler(ResetImageSourceCommandExecuted);

			// Registering for the class means ResetImageSourceCommandExecuted receives the
			// ImageDialogButton as sender whenever the command reaches any instance.
			CommandManager.RegisterClassCommandBinding(typeof(ImageDialogButton), commandBinding);
		}
		#endregion

		#region public overrides

		public override void OnApplyTemplate()
		{
			this.PreviewMouseUp += this.DisableCommandOnReset;
			// The flag is only switched on here; with no default image and the stereotype icon
			// off, its current value is left as it is.
			if (DefaultImage != null || this.ShowDefaultStereoTypeIcon)
			{
				ShowDefaultImage = true;
			}
		}

		/// <summary>
		/// If this method is NOT called, the command will be executed twice, 
		/// Once for the transparent button inside the ImageDialogButton and one for the ImageDialogButton itself.
		/// If we handle the MouseUp of the TransparentButton, bubbling is stopped and 
		/// therefore the event arguments of the routed command executed event are not set.
		/// </summary>
		/// <param name="sender">ImageDialogButton</param>
		/// <param name="e"></param>
		private void DisableCommandOnReset(object sender, MouseButtonEventArgs e)
		{
			// just doing check just to be sure
			if (!(sender is ImageDialogButton))
			{
				return;
			}

			// Only mouse-ups whose original source is a TransparentButton are intercepted; any
			// other source keeps routing normally.
			TransparentButton b = e.OriginalSource as TransparentButton;
			if (b == null)
			{
				return;
			}
			if (b.Command != null)
			{
				// Runs the inner button's command once with its parameter, then marks the event
				// handled so the click does not cause a second execution through the outer button.
				b.Command.Execute(b.CommandParameter);
			}
			e.Handled = true;
		}

		private static void ResetImageSourceCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			ImageDialogButton reportDialogButton = sender as ImageDialogButton;
			if (reportDialogButton == null)
			{
				return;
			}
			// Assigns a new empty BitmapImage, not null; the two-way binding passes it to the
			// bound source, and OnImageSourceChanged mirrors it into InternalImageSource.
			reportDialogButton.ImageSource = new BitmapImage();
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged only when at least one handler is attached.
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
