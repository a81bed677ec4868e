/*
 * Code-behind for a newsfeed pane that shows the selected entry's URL in a WebView2 control and
 * marks the entry as seen once its page has loaded. Selecting an entry starts navigation.
 * NavigationStarting forces a busy cursor, and NavigationCompleted flags the entry as seen, queues
 * a save for synchronized entries, resets the cursor and asks the application view model to
 * refresh the newsfeed state. ClosableContentControl_Loaded preselects the newest entry when none
 * is selected. A Closing handler on the hosting dock pane blanks the WebView and detaches the
 * dispatcher exception handler, which until then logs exceptions and marks them handled.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Views
{
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Threading;
  using Infragistics.Windows.DockManager.Events;
  using CoreViewModels;
  using UserInterfaceComponent.UiControls;
  using CoreViewServices;
  using RiaFramework.RiaViewModel;
  using Microsoft.Web.WebView2.Core;

  /// <summary>
  /// Interaction logic for NewsfeedView.xaml
  /// </summary>
  public partial class NewsfeedView : ClosableContentControl
  {
    public NewsfeedView()
    {
      this.SetupExceptionHandling();
      this.InitializeComponent();
      // The navigation events are subscribed after InitializeComponent because the WebView control
      // is created there.
      this.NewsFeedWebViewControl.WebView.NavigationCompleted += this.NewsfeedWebView_NavigationCompleted;
      this.NewsFeedWebViewControl.WebView.NavigationStarting += this.NewsfeedWebView_NavigationStarting;
      // The pane lookup is deferred to Loaded because it depends on the DataContext.
      this.Loaded += (s, e) =>
      {
        //Create a closing event for the Pane to close the WebView properly if the host is closed
        this.SetClosingEvent();
      };
    }

    private void SetupExceptionHandling()
    {
      this.Dispatcher.UnhandledException += HandleUnhandledException;
    }

    /// <summary>
    /// Marking the exception handled stops the dispatcher from ending the thread. This covers every
    /// unhandled exception on this dispatcher, not only those from this view.
    /// </summary>
    private void HandleUnhandledException(object s, DispatcherUnhandledExceptionEventArgs e)
    {
      ErrorProvider.Instance.LogError(e.Exception.Message, e.Exception);
      e.Handled = true;
    }

    private void NewsfeedListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // With no selection, or with an entry still in the Added state, a blank page is shown
        // instead of a feed URL.
        if (!(this.NewsfeedListBox.SelectedItem is NewsfeedEntryViewModel newsfeedEntry)
          || newsfeedEntry.ViewModelState == RiaFramework.RiaViewModel.ViewModelState.Added)
        {
          this.NewsFeedWebViewControl.WebView.Source = new Uri("about:blank");
          return;
        }

        // A null or malformed URL makes the Uri constructor throw. That exception is logged below,
        // and the current page stays as it is.
        this.NewsFeedWebViewControl.WebView.Source = new Uri(newsfeedEntry.URL);
      }
      catch (Exception exception)
      {
        ErrorProvider.Instance.LogError(exception.Message, exception);
      }
    }

    private void NewsfeedWebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
    {
      try
      {
        if (this.NewsfeedListBox.SelectedItem is NewsfeedEntryViewModel newsfeedEntry
          && (newsfeedEntry.ViewModelState != RiaFramework.RiaViewModel.ViewModelState.Added))
        {
          // The save happens only the first time an unseen entry finishes loading. Later
          // navigations skip straight to the state refresh.
          if (!newsfeedEntry.Seen)
          {
            newsfeedEntry.Seen = true;
            RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Busy, typeof(RiaFramework.RiaViewModel.ViewModel));
            // Entries in any state other than Synchronized are flagged as seen locally but are not
            // sent through UpdateViewModel here.
            if (newsfeedEntry.ViewModelState == RiaFramework.RiaViewModel.ViewModelState.Synchronized)
            {
              ViewModelService.ViewService.Dispatch(new Action(() =>
              {
                try
                {
                  ViewModelService.UpdateViewModel(newsfeedEntry, false, null);
                }
                catch (Exception exception)
                {
                  ErrorProvider.Instance.LogError(exception.Message, exception);
                }
              }));
            }

            RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
          }

          // This runs after every completed navigation of a saved entry, whether or not it was
          // already seen.
          ApplicationViewModel app = ApplicationService.Application as ApplicationViewModel;
          app?.UpdateNewsfeedState();
        }
      }
      catch (Exception exception)
      {
        ErrorProvider.Instance.LogError(exception.Message, exception);
      }
      finally
      {
        // The cursor is also reset when nothing matched or an exception occurred. This clears the
        // busy cursor set in NavigationStarting even for blank pages.
        RiaFramework.RiaViewModel.ViewModelService.CursorService.ResetOverrideCursor();
      }
    }

    private void NewsfeedWebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
    {
      RiaFramework.RiaViewModel.ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Busy, typeof(RiaFramework.RiaViewModel.ViewModel));
    }

    private void ClosableContentControl_Loaded(object sender, RoutedEventArgs e)
    {
      if (this.DataContext is NewsfeedViewModel newsfeedViewModel
        && newsfeedViewModel.SelectedNewsfeedEntry == null
        && newsfeedViewModel.NewsfeedEntries.Any())
      {
        // The Any() guard keeps an empty feed from clearing the selection; the newest entry is
        // chosen by PublicationDate.
        newsfeedViewModel.SelectedNewsfeedEntry = newsfeedViewModel.NewsfeedEntries.OrderByDescending(entry => entry.PublicationDate).FirstOrDefault();
      }
    }

    private void SetClosingEvent()
    {
      try
      {
        NewsfeedViewModel newsfeedViewModel = this.DataContext as NewsfeedViewModel;
        // The Closing handler is attached only when the pane service returns an Infragistics
        // ContentPane; any other result leaves nothing attached.
        if (WpfViewService.PaneService.GetContextIndependetPane(newsfeedViewModel, "NewsfeedViewModel") is Infragistics.Windows.DockManager.ContentPane contentPane)
        {
          contentPane.Closing += this.CloseWebView2;
        }
      }
      catch (Exception exception)
      {
        ErrorProvider.Instance.LogError(exception.Message, exception);
      }
    }

    //Link with WPF Newsfeed architecture to prevent an issue with NavigationComplete event and multiple Panes
    private void CloseWebView2(object sender, PaneClosingEventArgs e)
    {
      try
      {
        // Navigating to an empty string unloads the current page. If CoreWebView2 has not been
        // initialized, the resulting exception is logged.
        this.NewsFeedWebViewControl.WebView.CoreWebView2.NavigateToString(string.Empty);
      }
      catch (Exception exception)
      {
        ErrorProvider.Instance.LogError(exception.Message, exception);
      }
      finally
      {
        // this prevents a memory leak (Newsfeed will not be garbage collected here until user logout)
        this.Dispatcher.UnhandledException -= HandleUnhandledException;
      }
    }
  }
}
