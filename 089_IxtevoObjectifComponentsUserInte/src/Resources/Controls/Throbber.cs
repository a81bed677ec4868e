using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	/// <summary>
	/// Loading animation looks great and its pretty smooth. 
	/// </summary>
	public class Throbber : Control
	{
		/// <summary>Identifies Unfilled color of the throbber</summary>
		public static readonly DependencyProperty UnfilledColorProperty;

		/// <summary>Identifies Filled color of the throbber</summary>
		public static readonly DependencyProperty FilledColorProperty;

		/// <summary>Gets or sets Unfilled color of the throbber</summary>
		public Color UnfilledColor
		{
			get { return (System.Windows.Media.Color)GetValue( UnfilledColorProperty ); }
			set { SetValue( UnfilledColorProperty, value ); }
		}

		/// <summary>Gets or sets Filled color of the throbber</summary>
		public Color FilledColor
		{
			get { return (System.Windows.Media.Color)GetValue( FilledColorProperty ); }
			set { SetValue( FilledColorProperty, value ); }
		}

		/// <summary>Initializes static members of the <see cref="Throbber"/> class.</summary>
		static Throbber()
		{
			// The default is white at alpha 127, so unfilled segments show as half-transparent
			// white.
			UnfilledColorProperty = DependencyProperty.Register("UnfilledColor", typeof(Color), typeof(Throbber), new FrameworkPropertyMetadata(Color.FromArgb(127, 255, 255, 255)));
			FilledColorProperty   = DependencyProperty.Register("FilledColor", typeof(Color), typeof(Throbber), new FrameworkPropertyMetadata(Color.FromArgb(255, 255, 255, 255)));
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Throbber), new FrameworkPropertyMetadata(typeof(Throbber)));
		}

		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes 
		/// (such as a rebuilding layout pass) call <see cref="Microsoft.Windows.Controls.FrameworkElement.ApplyTemplate"/>. 
		/// In simplest terms, this means the method is called just before a UI element displays in an application. 
		/// For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// Segments are looked up by the names Segment_0 through Segment_11; a template with
			// more segments leaves the extra ones still, and any missing one is skipped.
			for ( int i = 0; i < 12; i++ )
			{
				CreateColorAnimation(i);
			}
		}

		/// <summary>Creates the color animation.</summary>
		/// <param name="segmentNumber">The segmentNumber defines which throbbersegment shell recive an throbber animation.</param>
		private void CreateColorAnimation(int segmentNumber)
		{
			//Grab the segment to be animated in XAML
			Path targetSegment = GetTemplateChild("Segment_" + segmentNumber) as Path;

			// A template without this segment gets no animation for it instead of throwing.
			if ( targetSegment == null )
				return;

			//Create storyboard & animation that drives colour change
			Storyboard mystoryBoard = new Storyboard();
			// Capping the frame rate at 30 keeps twelve endless animations from redrawing at the
			// full display rate.
			mystoryBoard.SetValue(Timeline.DesiredFrameRateProperty, 30);

			//Create animation that changes color at specified times
			ColorAnimationUsingKeyFrames colorAnimation = new ColorAnimationUsingKeyFrames();

			//Add first segment state
			SplineColorKeyFrame fromColorFrame = new SplineColorKeyFrame();
			fromColorFrame.KeyTime = KeyTime.FromTimeSpan(System.TimeSpan.FromMilliseconds(0));
			// The colors are read once here, so changing FilledColor or UnfilledColor afterwards
			// has no effect until the template is applied again.
			fromColorFrame.Value = (Color)GetValue(UnfilledColorProperty);
			colorAnimation.KeyFrames.Add(fromColorFrame);

			//Add second segment state
			SplineColorKeyFrame toColorFrame = new SplineColorKeyFrame();
			toColorFrame.KeyTime = KeyTime.FromTimeSpan(System.TimeSpan.FromMilliseconds(1200));
			toColorFrame.Value = (Color)GetValue(FilledColorProperty);
			colorAnimation.KeyFrames.Add(toColorFrame);

			//Specifies which object & property to animate
			Storyboard.SetTarget(colorAnimation, targetSegment);
			// This only works if the segment's Fill is a SolidColorBrush that is not frozen; a
			// frozen brush from a resource cannot be animated.
			Storyboard.SetTargetProperty(colorAnimation, new PropertyPath("(Path.Fill).(SolidColorBrush.Color)"));

			//Kick off the animation
			mystoryBoard.Children.Add(colorAnimation);
			mystoryBoard.RepeatBehavior = RepeatBehavior.Forever;
			mystoryBoard.AutoReverse = false;
			// Each segment starts 100 ms after the one before, so with a 1200 ms cycle the twelve
			// starts span exactly one cycle and the fill appears to rotate.
			mystoryBoard.BeginTime = System.TimeSpan.FromMilliseconds(segmentNumber * 100);
			mystoryBoard.Begin();
		}
	}
}
