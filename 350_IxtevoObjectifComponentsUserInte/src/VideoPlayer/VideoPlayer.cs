/*
 * Plays one video at a time in a user control built from the named elements VideoPlayerMedia and
 * seekBar. Assigning MediaUri loads the media in manual mode, paused, wires the media and slider
 * events, and creates a fresh 200 ms timer. When the media opens, the slider is sized to the
 * video's length in seconds and the timer starts copying the playback position into the slider.
 * Slider changes made by the user seek the media. The _isTimerUpdate and _isDragging flags keep
 * these two directions from fighting. Fullscreen strips the parent window's chrome and maximizes
 * it, and Escape or a second toggle restores the saved style.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls;
using TransparentButton = Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls.TransparentButton;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.VideoPlayer
{
    public partial class VideoPlayer : UserControl
    {
        public static readonly DependencyProperty AvailableVideosProperty =
            DependencyProperty.Register(nameof(AvailableVideos), typeof(List<string>), typeof(VideoPlayer),
                new FrameworkPropertyMetadata(null));

        public List<string> AvailableVideos
        {
            get { return (List<string>)GetValue(AvailableVideosProperty); }
            set { SetValue(AvailableVideosProperty, value); }
        }

        /// <summary>
        /// The default is an empty string, which OnMediaUriChanged ignores, so nothing loads until
        /// a real value is set.
        /// </summary>
        public static readonly DependencyProperty MediaUriProperty =
            DependencyProperty.Register(nameof(MediaUri), typeof(string), typeof(VideoPlayer),
                new FrameworkPropertyMetadata(string.Empty, OnMediaUriChanged));
        public string MediaUri
        {
            get { return (string)GetValue(MediaUriProperty); }
            set { SetValue(MediaUriProperty, value); }
        }

        public static readonly DependencyProperty IsPlayingProperty =
            DependencyProperty.Register(nameof(IsPlaying), typeof(bool), typeof(VideoPlayer),
                new FrameworkPropertyMetadata(false));
        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            set { SetValue(IsPlayingProperty, value); }
        }

        /// <summary>
        /// True only while this control has removed the window chrome. It decides whether the saved
        /// style must be put back.
        /// </summary>
        public static readonly DependencyProperty IsFullscreenProperty =
            DependencyProperty.Register(nameof(IsFullscreen), typeof(bool), typeof(VideoPlayer),
                new FrameworkPropertyMetadata(false));
        public bool IsFullscreen
        {
            get { return (bool)GetValue(IsFullscreenProperty); }
            set { SetValue(IsFullscreenProperty, value); }
        }

        /// <summary>
        /// The fullscreen and Escape handlers re-read this window from their sender each time
        /// instead of relying on the constructor's value.
        /// </summary>
        private Window _parentWindow;
        private WindowStyle _origWindowStyle;

        /// <summary>
        /// While true, the timer leaves the thumb alone so it is not pulled back under the user's
        /// pointer.
        /// </summary>
        private bool _isDragging = false;

        private DispatcherTimer _timer;

        /// <summary>
        /// True while the timer moves the slider, so that change does not seek the media.
        /// </summary>
        private bool _isTimerUpdate = false;

        public VideoPlayer()
        {
            InitializeComponent();
            _parentWindow = Window.GetWindow(VideoPlayerUserControl);
        }

        /// <summary>
        /// Change of MediaUri.
        /// </summary>
        static private void OnMediaUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoPlayer videoPlayer = d as VideoPlayer;
            string mediaUri = e.NewValue as string;

            if (IsInDesignModeStatic == true)
                return;

            // A non-empty value must be an absolute URI or an absolute file path, because new
            // Uri(string) throws for anything else.
            if (videoPlayer == null || string.IsNullOrEmpty(mediaUri))
                return;

            videoPlayer.VideoPlayerMedia.Source = new Uri(mediaUri);
            // Manual mode lets Play and Pause be called from code. Close releases the media when
            // the control unloads.
            videoPlayer.VideoPlayerMedia.LoadedBehavior = MediaState.Manual;
            videoPlayer.VideoPlayerMedia.UnloadedBehavior = MediaState.Close;

            // Set player speed
            videoPlayer.VideoPlayerMedia.SpeedRatio = 1;

            // Enable scrubbing
            videoPlayer.VideoPlayerMedia.ScrubbingEnabled = true;

            // Detaching before attaching keeps each handler subscribed once, however often
            // MediaUri changes.
            videoPlayer.VideoPlayerMedia.MediaOpened -= videoPlayer.OnMediaOpened;
            videoPlayer.VideoPlayerMedia.MediaOpened += videoPlayer.OnMediaOpened;
            videoPlayer.seekBar.ValueChanged -= videoPlayer.OnSeekBarValueChanged;
            videoPlayer.seekBar.ValueChanged += videoPlayer.OnSeekBarValueChanged;

            // The old timer is stopped and unsubscribed so it cannot keep writing the old position
            // into the slider.
            if (videoPlayer._timer != null)
            {
                videoPlayer._timer.Stop();
                videoPlayer._timer.Tick -= videoPlayer.OnTimerTick;
            }
            videoPlayer._timer = new DispatcherTimer();
            // With a 200 ms interval, the slider follows playback about five times a second.
            videoPlayer._timer.Interval = TimeSpan.FromMilliseconds(200);
            videoPlayer._timer.Tick += videoPlayer.OnTimerTick;

            // Reset the playback state for the newly loaded video
            videoPlayer.VideoPlayerMedia.Pause();
            // Resetting IsPlaying to false makes the next toggle call Play for the new video.
            videoPlayer.IsPlaying = false;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // Setting the slider here raises ValueChanged, which skips the seek for this update.
            if (!_isDragging)
            {
                _isTimerUpdate = true;
                // For example, a position of 12.4 seconds sets the slider value to 12.4.
                seekBar.Value = VideoPlayerMedia.Position.TotalSeconds;
                _isTimerUpdate = false;
            }
        }

        private void OnSeekBarStartDrag(object o, DragStartedEventArgs e)
        {
            // This flag only pauses timer updates. ValueChanged still seeks while the thumb is
            // being dragged.
            _isDragging = true;
        }

        private void OnSeekBarDragCompleted(object o, DragCompletedEventArgs e)
        {
            _isDragging = false;
            // The final seek at release makes sure the media lands on the thumb's last value.
            VideoPlayerMedia.Position = TimeSpan.FromSeconds(seekBar.Value);
        }

        private void OnSeekBarValueChanged(object o, RoutedPropertyChangedEventArgs<double> e)
        {
            // Any value change seeks, including clicks on the track (IsMoveToPointEnabled) and
            // keyboard steps of SmallChange or LargeChange. Updates made by the timer do not seek.
            if (_isTimerUpdate)
                return;
            // The slider works in seconds, so its value converts directly into the media position.
            VideoPlayerMedia.Position = TimeSpan.FromSeconds(seekBar.Value);
        }

        private void OnMediaOpened(object sender, RoutedEventArgs e)
        {
            var naturalDuration = VideoPlayerMedia.NaturalDuration.TimeSpan;

            // Set values based on video length
            seekBar.Maximum = naturalDuration.TotalSeconds;
            seekBar.SmallChange = 1;
            // LargeChange is one tenth of the length, rounded down and capped at 10. A 45 s video
            // gives 4, a 300 s video gives 10, and a video under 10 s gives 0.
            seekBar.LargeChange = Math.Min(10, Math.Floor(naturalDuration.TotalSeconds / 10));

            // The timer starts only after the media has opened, so it reads positions from loaded
            // media.
            _timer.Start();
        }

        private void TooglePlay(object sender, RoutedEventArgs e)
        {
            // Does nothing until a MediaUri has been loaded.
            if (VideoPlayerMedia.Source == null)
                return;

            if (IsPlaying)
            {
                VideoPlayerMedia.Pause();
                IsPlaying = false;
            }
            else
            {
                VideoPlayerMedia.Play();
                IsPlaying = true;
            }
        }

        private void ToggleFullscreen(object sender, RoutedEventArgs e)
        {
            // Whether to enter or leave fullscreen is decided by the window's state, not by
            // IsFullscreen. A window the user maximized is restored to Normal, with its style left
            // alone.
            _parentWindow = Window.GetWindow(sender as FrameworkElement);

            if (_parentWindow != null)
            {
                if (_parentWindow.WindowState != WindowState.Maximized)
                {
                    // Set properties. 
                    // From https://stackoverflow.com/questions/1239733/wpf-fullscreen-window
                    _origWindowStyle = _parentWindow.WindowStyle;
                    // The style is changed before the state so the window maximizes without its
                    // chrome.
                    _parentWindow.WindowStyle = WindowStyle.None;
                    _parentWindow.WindowState = WindowState.Maximized;
                    IsFullscreen = true;
                }
                else
                {
                    if (IsFullscreen)
                        _parentWindow.WindowStyle = _origWindowStyle;
                    _parentWindow.WindowState = WindowState.Normal;
                    IsFullscreen = false;
                }
            }
        }
        
        private void EscapeCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            _parentWindow = Window.GetWindow(sender as FrameworkElement);

            // Only a maximized window is restored. Otherwise Handled stays false and Escape
            // continues routing.
            if (_parentWindow != null && _parentWindow.WindowState == WindowState.Maximized)
            {
                if (IsFullscreen)
                    _parentWindow.WindowStyle = _origWindowStyle;
                _parentWindow.WindowState = WindowState.Normal;
                IsFullscreen = false;
                e.Handled = true;
            }
        }
        
        private void TogglePlayPauseCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Acts only when the command's sender is the player itself. ExecutedRoutedEventArgs
            // derives from RoutedEventArgs, so it can be passed straight to TooglePlay.
            var player = sender as VideoPlayer;
            if (player == null)
                return;

            player.TooglePlay(sender, e);
            e.Handled = true;
        }

        private static bool? _isInDesignMode;
        /// <summary>
        /// Get a value indicating whether the control is in design mode (running under Blend or Visual Studio).
        /// </summary>
        public static bool IsInDesignModeStatic
        {
            get
            {
                // The first read stores false, and no other code in this class assigns the field.
                if (!_isInDesignMode.HasValue)
                {
                    _isInDesignMode = false;
                }
                return _isInDesignMode.Value;
            }
        }

        private void MediaVideo_BufferingStarted(object sender, RoutedEventArgs e)
        {
           
        }
    }
}
