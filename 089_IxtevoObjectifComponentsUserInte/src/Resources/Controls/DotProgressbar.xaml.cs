using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Interaction logic for DotProgressbar.xaml
    /// </summary>
    public partial class DotProgressbar : UserControl
    {
        #region Private

        /// <summary>
        /// The animation storyboard of the progress bar.
        /// </summary>
        private Storyboard _animationStoryboard;

        /// <summary>
        /// <see langword="true"/> once the storyboard has been started.
        /// </summary>
        private bool _isStarted;

        /// <summary>
        /// static dependency property for <see cref="OpacityValue"/>
        /// </summary>
        public static readonly DependencyProperty OpacityValueProperty = DependencyProperty.Register(
            "OpacityValue", typeof(Double), typeof(DotProgressbar), new UIPropertyMetadata(1D));
        /// <summary>
        /// static dependency property for <see cref="ResetIfPaused"/>
        /// </summary>
        public static readonly DependencyProperty ResetIfPausedProperty = DependencyProperty.Register(
            "ResetIfPaused", typeof(Boolean), typeof(DotProgressbar), new UIPropertyMetadata(false));
        /// <summary>
        /// static dependency property for <see cref="IsRunning"/>
        /// </summary>
        public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register       
            ("IsRunning", typeof(Boolean), typeof(DotProgressbar), new UIPropertyMetadata(false, IsRunning_Changed));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the OpacityValue. Range 0..1.
        /// </summary>
        public Double OpacityValue
        {
            // Defaults to 1, i.e. fully opaque.
            get { return (Double)GetValue(OpacityValueProperty); }
            set { SetValue(OpacityValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ResetIfPaused. Default value = false.
        /// </summary>
        public bool ResetIfPaused
        {
            get { return (bool) GetValue(ResetIfPausedProperty); }
            set { SetValue(ResetIfPausedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the IsRunning. Default value = false.
        /// </summary>
        public bool IsRunning
        {
            // Only actual value changes reach IsRunning_Changed; setting the same value again does
            // nothing.
            get { return (bool) GetValue(IsRunningProperty); }
            set { SetValue(IsRunningProperty, value); }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Method called when <see cref="IsRunning"/> is updated.
        /// </summary>
        private static void IsRunning_Changed(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            ((DotProgressbar)d).UpdateStoryBoard((bool)e.NewValue);
        }

        /// <summary>
        /// Starts, resumns or stopps the storyboard.
        /// </summary>
        /// <param name="isRunning"> <see langword="true"/> if the animation shall be running. Otherwise <see langword="false"/>.</param>
        private void UpdateStoryBoard(bool isRunning)
        {
            // The first change always begins the storyboard, whatever the new value, and marks it
            // started.
            if (!_isStarted)
            {
                // Begun as controllable on this element, which Pause, Resume and GetIsPaused rely
                // on later.
                _animationStoryboard.Begin(this, true);
                _isStarted = true;
            }
            else
            {
                if (isRunning)
                {
                    // Resume continues from the paused frame. A storyboard that is not paused is
                    // begun again from the start.
                    if (_animationStoryboard.GetIsPaused(this))
                    {
                        _animationStoryboard.Resume(this);
                    }
                    else
                    {
                        _animationStoryboard.Begin(this, true);
                    }
                }
                else
                {
                    // Pausing freezes the dots at their current frame.
                    _animationStoryboard.Pause(this);
                }   
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public DotProgressbar()
        {
            Name = "DotProgressBarControl";
            InitializeComponent();

            // The XAML must define a Storyboard named "PBAnimation". If it is missing, this field
            // stays null and the first IsRunning change throws.
            _animationStoryboard =(Storyboard) TryFindResource("PBAnimation");
        }
        #endregion
    }
}
