/*
 * Code-behind for a mailbox view that lists mails in MailListBox, deletes the selected mail on
 * Back or Delete, filters the list from a search box and opens hyperlinks in an external process.
 * When the data context changes, it moves PropertyChanged subscriptions from the old mailbox's
 * mails to the new one's. It follows later additions and removals through CollectionChanged, so
 * edits to a mail's date, subject or sender refresh the list's view. Typing in the search box
 * restarts a 250 ms DispatcherTimer; only its tick applies the filter, which then stops the timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Navigation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Views
{
    public partial class MailboxView
    {
        /// <summary>
        /// Debounce timer shared by SearchTextBoxTextChanged, which restarts it, and TitleSearch,
        /// which stops it after filtering.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _dispatcherTimerToFilterListBox = new System.Windows.Threading.DispatcherTimer();
          
        public MailboxView()
        {
            // Subscribed before InitializeComponent, so a data context set while the XAML loads
            // also reaches Mailbox_DataContextChanged.
            DataContextChanged += Mailbox_DataContextChanged;
            InitializeComponent();
            _dispatcherTimerToFilterListBox.Tick += DispatcherTimerToFilterListBoxTick;
            _dispatcherTimerToFilterListBox.Interval = new TimeSpan(0, 0, 0, 0, 250);

            KeyDown += HandleKeyDown;
        }

        private void HandleKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                switch (e.Key)
                {
                    case Key.Back:
                    // Back and Delete both trigger deletion, and the key is marked handled whether
                    // or not a mail was actually deleted.
                    case Key.Delete:
                        HandleDeleteSelectedMail();
                        e.Handled = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }

        private void HandleDeleteSelectedMail()
        {
            var viewModel = DataContext as ProjectMailboxViewModel;
            if (viewModel == null)
            {
                return;
            }

            var selectedMail = viewModel.SelectedMail;
            if (selectedMail == null)
            {
                return;
            }

            // Without delete access the key press is ignored silently; no message is shown.
            if (!selectedMail.HasDeleteAccessKind)
            {
                return;
            }

            new MailCommandsDeleteCommand().Execute(selectedMail, this);
        }

        private void Mailbox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unhooks from the previous mailbox first, so its mails no longer refresh this view;
            // if that mailbox has no Mails collection, the method returns here without looking at
            // the new context.
            if (e.OldValue is ProjectMailboxViewModel oldDataContext && oldDataContext.Mailbox != null)
            {
                INotifyCollectionChanged collection = oldDataContext.Mailbox.Mails;
                if (collection == null)
                    return;
                DetachFromItems(oldDataContext.Mailbox.Mails.OfType<INotifyPropertyChanged>());
                collection.CollectionChanged -= Collection_CollectionChanged;
            }

            if (e.NewValue is ProjectMailboxViewModel newDataContext && newDataContext.Mailbox != null)
            {
                INotifyCollectionChanged collection = newDataContext.Mailbox.Mails;
                if (collection == null)
                    return;
                // Mails already present are hooked one by one; mails added later are hooked in
                // Collection_CollectionChanged.
                AttachToItems(newDataContext.Mailbox.Mails.OfType<INotifyPropertyChanged>());
                collection.CollectionChanged += Collection_CollectionChanged;
            }
        }

        private void DetachFromItems(IEnumerable<INotifyPropertyChanged> items)
        {
            foreach (var item in items)
            {
                item.PropertyChanged -= Mail_PropertyChanged;
            }
        }

        private void AttachToItems(IEnumerable<INotifyPropertyChanged> items)
        {
            foreach (var item in items)
            {
                item.PropertyChanged += Mail_PropertyChanged;
            }
        }

        private void Mail_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the date, subject or sender trigger a refresh; every other property
            // change is ignored.
            if (e.PropertyName != nameof(MailViewModel.ReceiveDateTime)
                && e.PropertyName != nameof(MailViewModel.Subject)
                && e.PropertyName != nameof(MailViewModel.From)
               )
            {
                return;
            }

            if (!(MailListBox.ItemsSource is CollectionView collectionView))
            {
                return;
            }

            // Refresh re-applies the view's filter and sorting, so an edited mail can move or be
            // hidden; it only runs when ItemsSource is a CollectionView.
            MailListBox.BeginInit();
            collectionView.Refresh();
            MailListBox.EndInit();
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace events carry both lists, so the mail is unhooked and the new one hooked;
            // Reset carries neither, so subscriptions stay as they were.
            if (e.OldItems != null)
            {
                DetachFromItems(e.OldItems.OfType<INotifyPropertyChanged>());
            }

            if (e.NewItems != null)
            {
                AttachToItems(e.NewItems.OfType<INotifyPropertyChanged>());
            }
        }

        #region FilterView
        private void SearchTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop then Start restarts the 250 ms interval, so the filter runs only after typing
            // pauses; for example, five keys 100 ms apart give one tick 250 ms after the last key.
            _dispatcherTimerToFilterListBox.Stop();
            _dispatcherTimerToFilterListBox.Start();
        }

        private void DispatcherTimerToFilterListBoxTick(object sender, EventArgs e)
        {
            TitleSearch(SearchTextBox.Text, MailListBox);
        }

        private void TitleSearch(string input, ListBox listBox)
        {
            ICollectionView defaultView = CollectionViewSource.GetDefaultView(listBox.ItemsSource);
            if (defaultView != null)
            {
                // An empty query removes the filter so every mail shows again.
                if (string.IsNullOrEmpty(input))
                {
                    defaultView.Filter = null;
                    _dispatcherTimerToFilterListBox.Stop();
                    return;
                }

                defaultView.Filter = (item) =>
                {
                    if (!(item is MailViewModel subject))
                        return false;
                    var filterSubject = subject.Subject;
                    var filterDate = subject.From;
                              
                    // The fuzzy test compares only a prefix as long as the input: for input "mail"
                    // (length 4) the threshold is floor(4/2) = 2, so a subject starting "main"
                    // (distance 1) matches even without containing "mail".
                    string inputSubject = filterSubject.Length > input.Length ? filterSubject.Substring(0, input.Length) : filterSubject;
                    string inputDate = filterDate.Length > input.Length ? filterDate.Substring(0, input.Length) : filterDate;
                    // A mail matches if the input occurs anywhere in Subject or From, ignoring
                    // case under the current UI culture, or if either prefix is within the
                    // edit-distance threshold.
                    return CultureInfo.CurrentUICulture.CompareInfo.IndexOf(subject.Subject, input, CompareOptions.IgnoreCase) >= 0
                           || CultureInfo.CurrentUICulture.CompareInfo.IndexOf(subject.From, input, CompareOptions.IgnoreCase) >= 0
                           || LevenshteinDistance.Compute(inputSubject, input) <= Math.Floor(input.Length / (double)2)
                           || LevenshteinDistance.Compute(inputDate, input) <= Math.Floor(input.Length / (double)2);
                };
            }

            // Assigning the default view back and stopping the timer means each pause in typing
            // filters exactly once.
            listBox.ItemsSource = defaultView;
            _dispatcherTimerToFilterListBox.Stop();
        }

        private void ClearSearchFieldButtonClick(object sender, RoutedEventArgs e)
        {
            SearchTextBox.Text = string.Empty;
        }

        private void ListBoxOnLostFocusClearSelection(object sender, RoutedEventArgs e)
        {
            if (!(sender is ListBox listBox))
            {
                return;
            }
            listBox.UnselectAll();
        }
        #endregion

        private void OnHyperlinkRequestNavigate_Click(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                var uriToLaunch = e.Uri.OriginalString;
                // Marked handled before the scheme check, so a rejected link is not passed on to
                // any further navigation handling either.
                e.Handled = true;

                // Only absolute http, https and mailto links reach Process.Start; relative links
                // and other schemes are dropped without notice.
                if (!IsSafeToLaunch(e.Uri))
                {
                    return;
                }

                System.Diagnostics.Process.Start(uriToLaunch);
            }
            catch (Exception ex)
            {
                // Failures from Process.Start are logged with an empty message and not shown to
                // the user.
                ErrorProvider.Instance.LogError(string.Empty, ex);
            }
        }

        private static bool IsSafeToLaunch(Uri uri)
        {
            return uri.IsAbsoluteUri
                   && (uri.Scheme == Uri.UriSchemeHttp
                       || uri.Scheme == Uri.UriSchemeHttps
                       || uri.Scheme == Uri.UriSchemeMailto);
        }
    }
}
