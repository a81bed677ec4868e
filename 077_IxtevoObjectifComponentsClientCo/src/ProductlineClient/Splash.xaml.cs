namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClient
{
    using System;
    using System.Windows;

    /// <summary>
    ///     Interaction logic for Splash.xaml. The window lives on the splash thread (App.ShowSplash);
    ///     the start sequence calls AddMessage and LoadComplete from the UI thread, so both hand
    ///     their work to the splash window's dispatcher.
    /// </summary>
    public partial class Splash : Window, ISplashScreen
    {
        #region (Constructors)

        public Splash()
        {
            InitializeComponent();
        }

        #endregion

        #region (Methods)

        public void AddApplicationInfo(string name, string version, string copyright)
        {
            ApplicationName.Text      = name;
            ApplicationVersion.Text   = version;
            ApplicationCopyright.Text = copyright;
        }

        public void AddMessage(string message)
        {
            Dispatcher.BeginInvoke(new Action(() => StatusMessage.Text = message));
        }

        /// <summary>
        /// Closes the window and ends the splash thread's message loop, so the thread finishes.
        /// </summary>
        public void LoadComplete()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Close();
                Dispatcher.InvokeShutdown();
            }));
        }

        #endregion
    }
}
