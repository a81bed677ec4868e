/*
 * Holds newsfeed settings, first and last retrieval times and a list of NewsfeedEntryViewModel
 * children, mirrored to and from a NewsfeedViewData. The entries live in a private collection
 * behind a read-only wrapper and join the child tree through GetChildren and AddChild. From the
 * entries' Seen flags and publication dates the model works out whether anything is unread and
 * which entry a start-up pop-up should show. GetIsShowLatestUnseenEntryOnStartUp combines that
 * result with the settings and with an in-memory flag that marks the pop-up as already shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model of a NewsfeedViewData: its values, copied from and to the view data, with a change
    /// notice for each property that changes.
    /// </summary>
    [ViewModel(typeof(NewsfeedViewData))]
    public partial class NewsfeedViewModel : ViewModel, INewsfeed
    {
        /// <summary>
        /// The only store of the entries. NewsfeedEntries wraps it read-only, so views see every
        /// change but cannot edit the list.
        /// </summary>
        private readonly ViewModelCollection<NewsfeedEntryViewModel> _newsfeedEntries = new ViewModelCollection<NewsfeedEntryViewModel>();

        public NewsfeedViewModel()
        {
            NewsfeedEntries = new ReadOnlyObservableCollection<NewsfeedEntryViewModel>(_newsfeedEntries);
        }

        private bool _subscribeToNewsfeed;
        public bool SubscribeToNewsfeed
        {
            get { return _subscribeToNewsfeed; }
            set
            {
                // The bools are compared by value, so setting the same value again fires no change
                // notice.
                if (!Equals(_subscribeToNewsfeed, value))
                {
                    _subscribeToNewsfeed = value;
                    FirePropertyChanged(nameof(SubscribeToNewsfeed));
                }
            }
        }

        private DateTime _lastRetrievalOfNewsfeed;
        public DateTime LastRetrievalOfNewsfeed
        {
            get { return _lastRetrievalOfNewsfeed; }
            set
            {
                // DateTime values are compared by value, so an equal time fires nothing.
                if (!Equals(_lastRetrievalOfNewsfeed, value))
                {
                    _lastRetrievalOfNewsfeed = value;
                    FirePropertyChanged(nameof(LastRetrievalOfNewsfeed));
                }
            }
        }

        private DateTime _firstRetrievalOfNewsfeed;
        public DateTime FirstRetrievalOfNewsfeed
        {
            get { return _firstRetrievalOfNewsfeed; }
            set
            {
                if (!Equals(_firstRetrievalOfNewsfeed, value))
                {
                    _firstRetrievalOfNewsfeed = value;
                    FirePropertyChanged(nameof(FirstRetrievalOfNewsfeed));
                }
            }
        }

        public ReadOnlyObservableCollection<NewsfeedEntryViewModel> NewsfeedEntries { get; private set; }

        private NewsfeedEntryViewModel _selectedNewsfeedEntry;
        /// <summary>
        /// The entry the newsfeed view shows; not part of the view data.
        /// </summary>
        public NewsfeedEntryViewModel SelectedNewsfeedEntry
        {
            get { return _selectedNewsfeedEntry; }
            set
            {
                if (!Equals(_selectedNewsfeedEntry, value))
                {
                    _selectedNewsfeedEntry = value;
                    FirePropertyChanged(nameof(SelectedNewsfeedEntry));
                }
            }
        }

        private bool _showLatestUnseenEntryOnStartUp;
        public bool ShowLatestUnseenEntryOnStartUp
        {
            get { return _showLatestUnseenEntryOnStartUp; }
            set
            {
                if (!Equals(_showLatestUnseenEntryOnStartUp, value))
                {
                    _showLatestUnseenEntryOnStartUp = value;
                    FirePropertyChanged(nameof(ShowLatestUnseenEntryOnStartUp));
                }
            }
        }

        /// <summary>
        /// Appends every entry to the base list, so a walk over the child tree reaches each
        /// newsfeed entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_newsfeedEntries.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(NewsfeedEntries):
                    _newsfeedEntries.Add((NewsfeedEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    // Returns here so that SetParentViewModel below runs only for entries this
                    // class stored itself.
                    return;
            }

            childViewModel.SetParentViewModel(this);
        }

        public bool HasUnreadEntries
        {
            // Computed on every read and fires no change notice of its own. An empty list, or one
            // where every entry is seen, gives false.
            get { return NewsfeedEntries.Any(entry => !entry.Seen); }
        }

        /// <summary>
        /// The newest entry not seen yet, the one the start-up pop-up shows; null when all are seen.
        /// </summary>
        public object LatestUnseenNewsfeedEntryForPopUp
        {
            // Example: unseen entries with publication dates t1 < t2 and a seen entry at t3 > t2
            // give the t2 entry. OrderByDescending is stable, so among equal dates the entry
            // earlier in the list wins. The result is typed as object.
            get { return NewsfeedEntries.Where(entry => !entry.Seen).OrderByDescending(entry => entry.PublicationDate).FirstOrDefault(); }
        }

        /// <summary>
        /// A plain flag that is not part of the view data, so copying from view data never resets
        /// it. It starts false for each new model.
        /// </summary>
        public bool HasAlreadyShownLatestUnseenEntryOnStartUp { get; set; }

        /// <summary>
        /// True once per start, for a subscribed newsfeed set to show its latest unseen entry, while
        /// there is one.
        /// </summary>
        public bool GetIsShowLatestUnseenEntryOnStartUp()
        {
            // The checks run left to right and stop at the first false, so the entry query runs
            // only when the three flags allow it. Example: subscribed and set to show, not shown
            // yet, but every entry seen gives a null entry, so the result is false.
            return SubscribeToNewsfeed && ShowLatestUnseenEntryOnStartUp && !HasAlreadyShownLatestUnseenEntryOnStartUp && LatestUnseenNewsfeedEntryForPopUp != null;
        }

        /// <summary>
        /// Every assignment goes through a setter, so reloading fires notices only for values that
        /// differ. SelectedNewsfeedEntry and HasAlreadyShownLatestUnseenEntryOnStartUp are left
        /// untouched.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (NewsfeedViewData)viewData;
            SubscribeToNewsfeed = data.SubscribeToNewsfeed;
            LastRetrievalOfNewsfeed = data.LastRetrievalOfNewsfeed;
            FirstRetrievalOfNewsfeed = data.FirstRetrievalOfNewsfeed;
            _newsfeedEntries.CopyFromViewDataCollection(this, data.NewsfeedEntries);
            ShowLatestUnseenEntryOnStartUp = data.ShowLatestUnseenEntryOnStartUp;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (NewsfeedViewData)viewData;
            data.SubscribeToNewsfeed = SubscribeToNewsfeed;
            data.LastRetrievalOfNewsfeed = LastRetrievalOfNewsfeed;
            data.FirstRetrievalOfNewsfeed = FirstRetrievalOfNewsfeed;
            // Assigns a newly built list of entry view data from the current models.
            data.NewsfeedEntries = _newsfeedEntries.GetViewDataCollection<NewsfeedEntryViewData>();
            data.ShowLatestUnseenEntryOnStartUp = ShowLatestUnseenEntryOnStartUp;
        }
    }
}
