/*
 * Code-behind of a popup notification window. It slides into the bottom-right corner of the
 * working area on the main window's screen and closes itself after five seconds. The constructor
 * defers placement to ApplicationIdle priority, so ActualWidth and ActualHeight have been measured
 * by the time it runs, and starts the close timer immediately. A click on the close element ends
 * the popup early. A click on the body runs the NavigateFunction of the bound
 * NotificationMessageViewModel.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Resources.Views
{
    public partial class Notification : Window
    {
        public Notification()
        {
            InitializeComponent();
            this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, delegate ()
            {
                // The screen is resolved from the main window's handle, so the popup appears on
                // the monitor where the application is shown.
                SetWindowScreen(this, GetWindowScreen(Application.Current.MainWindow));
            });
            StartCloseTimer();
        }

        public void SetWindowScreen(Window window, System.Windows.Forms.Screen screen)
        {
            if (screen != null)
            {
                System.Drawing.Rectangle r = screen.WorkingArea;
                // Subtracting the window size from the bottom and right edges of the working area
                // places the window in the corner, clear of the taskbar.
                window.Top = r.Bottom - ActualHeight;
                window.Left = r.Right - ActualWidth;

                // start slide in animation
                NotificationMainGrid.Visibility = Visibility.Visible;
                Thickness toThickness = new Thickness();
                // The margin animates from a left offset equal to the full width down to zero over
                // one second, sliding the grid in from the right. A deceleration ratio of 0.9
                // spends most of that second slowing down.
                ThicknessAnimation thicknessAnimation = new ThicknessAnimation(new Thickness() { Left = ActualWidth }, toThickness, TimeSpan.FromSeconds(1));
                thicknessAnimation.DecelerationRatio = 0.9;
                NotificationMainGrid.BeginAnimation(MarginProperty, thicknessAnimation);
            }
        }

        public System.Windows.Forms.Screen GetWindowScreen(Window window)
        {
            return System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle);
        }

        private void StartCloseTimer()
        {
            DispatcherTimer closeTimer = new DispatcherTimer();
            closeTimer.Interval = TimeSpan.FromSeconds(5);
            closeTimer.Tick += TimerTick;
            closeTimer.Start();
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // The timer is stopped and unhooked before closing, so the tick acts only once.
            DispatcherTimer timer = (DispatcherTimer)sender;
            timer.Stop();
            timer.Tick -= TimerTick;
            Close();
        }

        private void Close(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops it from routing further up the element tree.
            e.Handled = true;
            Close();
        }

        private void ExecuteNavigateFunction(object sender, MouseButtonEventArgs e)
        {
            NotificationMessageViewModel notificationMessageViewModel = this.DataContext as NotificationMessageViewModel;
            if (notificationMessageViewModel == null || notificationMessageViewModel.NavigateFunction == null)
            {
                return;
            }

            notificationMessageViewModel.NavigateFunction();
        }
    }
}
