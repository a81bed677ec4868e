/*
 * Code-behind of the video conference invitation window. Join records the acceptance and closes
 * the window. It then builds a ConferenceViewModel from the invite's endpoint, id, name, camera,
 * microphone and chat settings, stores it as the messenger's running conference, and opens it in
 * the document host together with the messenger browser pane. Every close that is not a join,
 * through Decline or the window frame, passes through Window_Closing, which reports the decline
 * with SendClientHasDeclined. The _hasClickedJoin flag keeps an accepted invite from also being
 * reported as declined.
 */
using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.ComponentModel;
using System.Windows;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationXaml.Resources.Views
{
    public partial class VideoConferenceInvite : Window
    {
        /// <summary>
        /// Must be set before Close in Join, because Close raises Closing synchronously and
        /// Window_Closing reads this flag there.
        /// </summary>
        private bool _hasClickedJoin = false;

        public VideoConferenceInvite()
        {
            InitializeComponent();
        }

        private void Join(object sender, RoutedEventArgs e)
        {
            _hasClickedJoin = true;
            Close();
            VideoConferenceInviteViewModel vm = this.DataContext as VideoConferenceInviteViewModel;
            if (vm == null)
            {
                return;
            }

            try
            {
                MessengerViewModel messenger = ApplicationService.Messenger as MessengerViewModel;
                if (messenger == null)
                {
                    return;
                }

                // close existing conference
                if (messenger.RunningConference != null && messenger.RunningConference.HasConnected)
                {
                    // A conference that has connected is closed in its pane and cleared before the
                    // new one replaces it, so the two do not run side by side.
                    WpfViewService.PaneService.CloseContextIndependentPaneInDocumentContentHost(messenger.RunningConference, "ConferenceViewModel");
                    messenger.RunningConference = null;
                }

                ConferenceViewModel conference = new ConferenceViewModel();
                conference.InitNew(null);
                conference.ServerEndpoint = vm.ServerEndpoint;
                conference.ConferenceId = vm.ConferenceId;
                conference.Name = vm.ConferenceName;
                conference.IsCameraEnabled = vm.IsCameraEnabled;
                conference.IsMicrophoneEnabled = vm.IsMicrophoneEnabled;
                conference.ChatId = vm.ChatId;
                // Stored before the panes open, so code reading RunningConference during opening
                // already sees the new conference.
                messenger.RunningConference = conference;

                if (Application.Current != null)
                {
                    // Invoke runs the pane work on the UI dispatcher and blocks until it has
                    // finished.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (ApplicationService.WorkspaceIsVisible)
                        {
                            WpfViewService.PaneService.OpenInDocumentContentHost(conference, true);
                            WpfViewService.PaneService.OpenBrowserPane(ApplicationService.Messenger.ToViewModel());
                        }
                        else
                        {
                            // With the workspace hidden, the floating panes are shown first, then
                            // the same two panes are opened as in the visible case.
                            WpfViewService.PaneService.ShowFloatingPanes();
                            if (ApplicationService.ConnectedToServer)
                            {
                                // show workspace first (workspace visibilty initialization comes after pane initialization when connecting to server)
                                ApplicationService.WorkspaceIsVisible = true;
                            }
                            WpfViewService.PaneService.OpenInDocumentContentHost(conference, true);
                            WpfViewService.PaneService.OpenBrowserPane(ApplicationService.Messenger.ToViewModel());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure while joining is only reported, because the window has already
                // closed at this point.
                ErrorProvider.Instance.AddError(ex);
            }
        }

        private void Decline(object sender, RoutedEventArgs e)
        {
            try
            {
                // Decline only closes the window. The decline message itself is sent by
                // Window_Closing, which also covers closing through the window frame.
                Close();
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (_hasClickedJoin)
            {
                return;
            }

            VideoConferenceInviteViewModel vm = this.DataContext as VideoConferenceInviteViewModel;
            if (vm == null)
            {
                return;
            }

            vm.SendClientHasDeclined();
        }
    }
}
