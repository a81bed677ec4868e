/*
 * Shows one newsfeed entry's URL in a WebView2 control inside a WPF window, swapping a throbber
 * overlay for the web view while pages load, and marks the entry seen once navigation completes.
 * The constructor hooks a dispatcher-level exception handler, builds the XAML, and defers the rest
 * to Loaded. There the view model is read from DataContext and the navigation events are wired
 * before Source is set. A busy cursor is forced when navigation starts and is reset on completion,
 * in the seen-marking finally block, and on button click. Errors are logged through ErrorProvider
 * rather than rethrown.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Web.WebView2.Core;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

// PRQA S 1208 1
namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for NewsfeedEntryView.xaml
    /// </summary>
    public partial class NewsfeedEntryView : Window
    {    
        // PRQA S 2709 12
        /// <summary>
        /// ctor
        /// </summary>
        public NewsfeedEntryView()
        {
            SetupExceptionHandling();
            InitializeComponent();
            // DataContext is read only on Loaded, once whoever opened the window has had the
            // chance to set it.
            Loaded += NewsfeedEntryView_Loaded;
        }

        // PRQA S 2234 6
        private /* PRQA S 3220 */ void NewsfeedEntryView_Loaded(object sender, RoutedEventArgs e)
        {
            InitNewfeedEntry();
        }

        /// <summary>
        /// Setup exception handling
        /// </summary>
        private /* PRQA S 3220 */ void SetupExceptionHandling()
        {
            // The Dispatcher is shared by the thread, so while this window is open its handler
            // also receives unhandled exceptions from other work on that thread. The Closed
            // handler removes it so a closed window stops intercepting them.
            Dispatcher.UnhandledException +=  
                new DispatcherUnhandledExceptionEventHandler(HandleUnhandledException);
            Closed += (sender, args) => Dispatcher.UnhandledException -= HandleUnhandledException;
        }

        //Dispatcher unhandled exception
        //PRQA S 4104 2
        private static void HandleUnhandledException(object s, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorProvider.Instance.LogError(e.Exception.Message, e.Exception);
            // Marking the exception handled keeps it from propagating further, so the error is
            // only logged.
            e.Handled = true;
        }

        /// <summary>
        /// InitNewfeedEntry
        /// </summary>
        private /* PRQA S 3220 */ void InitNewfeedEntry()
        {
            try
            {
                // Without a NewsfeedEntryViewModel nothing is wired and the web view never
                // navigates.
                if (!(DataContext is NewsfeedEntryViewModel newsfeedEntryViewModel))
                {
                    return;
                }

                // The handlers are attached before Source is assigned so the first navigation
                // already raises them.
                NewsFeedWebViewControl.WebView.NavigationStarting += NewsfeedWebView_NavigationStarting;
                NewsFeedWebViewControl.WebView.NavigationCompleted += NewsfeedWebView_NavigationCompleted; 
                // A null or relative URL makes the Uri constructor throw, which the catch below
                // logs.
                NewsFeedWebViewControl.WebView.Source = new Uri(newsfeedEntryViewModel.URL);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        // PRQA S 3206 2
        private /* PRQA S 3220 */ void NewsfeedWebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // This runs whether or not the navigation succeeded, since the event args are not
            // inspected.
            NewsFeedWebViewControl.WebView.Visibility = Visibility.Visible;
            NewsFeedThrobberOverlay.Visibility = Visibility.Hidden;  

            ViewModelService.CursorService.ResetOverrideCursor();  // PRQA S 2987 2

            try
            {   
                SetNewsfeedEntrySeen();
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }        
        }

        private /* PRQA S 3220 */ void NewsfeedWebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {        
            NewsFeedWebViewControl.WebView.Visibility = Visibility.Hidden;
            NewsFeedThrobberOverlay.Visibility = Visibility.Visible;

            // This busy override stays until one of the ResetOverrideCursor calls in this class
            // runs.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
        }

        /// <summary>
        /// Sets the state of NewsfeedEntry to seen.
        /// </summary>
        private /* PRQA S 3220 */ void SetNewsfeedEntrySeen()  // PRQA S 1541
        {
            try
            {
                // Entries whose view model is Deleted are neither marked nor reported.
                if (DataContext is NewsfeedEntryViewModel newsfeedEntryViewModel &&
                    newsfeedEntryViewModel.ViewModelState != ViewModelState.Deleted) 
                {
                    // Add to database - via RiaService
                    // If in unloaded state, we need to asyncin order to avoid interference with other operations
                    // PRQA S 3358 3
                    if (!newsfeedEntryViewModel.Seen)
                    {
                        // Seen is set only once, so later navigations in the same window skip this
                        // block.
                        newsfeedEntryViewModel.Seen = true;
                        // Only an UnInitialized view model is persisted here, and the update is
                        // queued through AsyncDispatch instead of run inline.
                        if (newsfeedEntryViewModel.ViewModelState == ViewModelState.UnInitialized)
                        {
                            Action updateAction = () =>  // PRQA S 3358, 4681 
                            {
                                // The queued action runs after this method's try has exited, so it
                                // needs its own catch.
                                try
                                {
                                    ViewModelService.UpdateViewModel(newsfeedEntryViewModel, false, null);
                                }
                                catch (Exception ex)
                                {
                                    ErrorProvider.Instance.LogError(ex.Message, ex);
                                }
                            };
                            ViewModelService.ViewService.AsyncDispatch(updateAction);
                        }
                    }

                    // Update the app if we are on the full app page
                    // PRQA S 4040 2
                    if (ApplicationService.Application is 
                        ApplicationViewModel applicationViewModel)
                    {
                        // The application's newsfeed state is refreshed even when the entry was
                        // already seen.
                        applicationViewModel.UpdateNewsfeedState();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
            finally 
            {
                // Resetting the cursor in finally also clears it when marking the entry fails.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        // PRQA S 3206 2
        private /* PRQA S 3220 */ void Button_Click(object sender, RoutedEventArgs e)
        {
            ViewModelService.CursorService.ResetOverrideCursor(); 
            // Setting DialogResult closes a window shown with ShowDialog and hands true back to
            // the caller.
            DialogResult = true;            
        }
    }
}
