/*
 * Keeps an observable list of view models in step with view data from lazy or full collections,
 * reusing and reordering existing items instead of rebuilding where it can. Items the session may
 * not list are kept in a separate hidden list. They stay out of the visible collection but are
 * still written back by GetViewDataCollection and returned by GetAllItemsRegardlessOfAccessKind.
 * Each item's Deleted event is hooked as it enters the list and unhooked as it leaves. _isLoaded
 * turns true after the first full copy and switches later full copies from rebuild to in-place
 * merge; before that, an unloaded lazy source is shown as placeholder view models.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    public class ViewModelCollection<TViewModel> : ObservableCollection<TViewModel> where TViewModel : ViewModel
    {
        /// <summary>
        /// Held in a field so the subscribe and unsubscribe in OnCollectionChanged use one delegate
        /// instance.
        /// </summary>
        private readonly EventHandler _onViewModelDeleted;
        /// <summary>
        /// Items that failed HasAccessRightsToBeListed. They are never in the observable list
        /// itself. The copy methods clear them whenever they clear the list, and they are appended
        /// when view data is read back.
        /// </summary>
        private readonly List<TViewModel> _itemsWithoutReadAccess = new List<TViewModel>();
        /// <summary>
        /// Set only at the end of the List-based full copy and never reset here.
        /// </summary>
        private bool _isLoaded;

        static ViewModelCollection()
        {
            // Null when TViewModel has no public parameterless constructor. The placeholder paths
            // throw only when they actually need it.
            _parameterlessConstructor = typeof(TViewModel).GetConstructor(Type.EmptyTypes);
        }

        public ViewModelCollection()
        {
            _onViewModelDeleted = OnViewModelDeleted;
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        /// <summary>
        /// Taken from a ViewDataCollection source and stamped on every collection
        /// GetViewDataCollection returns.
        /// </summary>
        bool _isFiltered = false;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // A Move reports the same item as both new and old, so there is no subscription to
            // change.
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                if (e.NewItems != null)
                {
                    foreach (var newItem in e.NewItems.Cast<TViewModel>())
                    {
                        newItem.Deleted += _onViewModelDeleted;
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (var oldItem in e.OldItems.Cast<TViewModel>())
                    {
                        oldItem.Deleted -= _onViewModelDeleted;
                    }
                }
            }

            // By this point the base class has already applied the change, so an exception from a
            // subscriber is logged and the list keeps the change.
            try
            {
                base.OnCollectionChanged(e);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        /// <summary>
        /// Removes the deleted item from whichever list holds it. Removing it from the visible list
        /// raises a change with OldItems, which unhooks this handler.
        /// </summary>
        private void OnViewModelDeleted(object sender, EventArgs e)
        {
            try
            {
                Remove((TViewModel)sender);
                _itemsWithoutReadAccess.Remove((TViewModel)sender);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.LogError(ex.Message, ex);
            }
        }

        private static readonly ConstructorInfo _parameterlessConstructor;

        /// <summary>
        /// Null source: clears both lists. Loaded source: merged, as a subset or as a full sync.
        /// Unloaded source when this collection is already loaded: clears only when the source is
        /// an empty subset. Unloaded and never loaded: clears when the source has no items, or adds
        /// placeholders when this list is empty and the source reports items. Example: Count 0 and
        /// CountPerViewDataType {A:3, B:0, C:2} gives two placeholders, one for A and one for C.
        /// </summary>
        public void CopyFromViewDataCollection<TViewData>(ViewModel parentViewModel, LazyViewDataCollection<TViewData> viewDataCollection) where TViewData : ViewData
        {
            if (viewDataCollection == null)
            {
                if (Count != 0)
                {
                    Clear();
                    _itemsWithoutReadAccess.Clear();
                }
                return;
            }

            if (viewDataCollection.IsLoaded)
            {
                if (viewDataCollection.IsSubset)
                {
                    CopyFromViewDataCollectionSubSet(parentViewModel, viewDataCollection.Items);
                    return;
                }

                // Unlike the ViewDataCollection overload, this path leaves _isFiltered unchanged.
                CopyFromViewDataCollection(parentViewModel, viewDataCollection.Items);
            }
            else if (_isLoaded)
            {
                if (viewDataCollection.IsSubset && viewDataCollection.Count == 0 && Count != 0)
                {
                    Clear();
                    _itemsWithoutReadAccess.Clear();
                }
            }
            else if (!_isLoaded && Count > 0 && viewDataCollection.Count == 0)
            {
                Clear();
                _itemsWithoutReadAccess.Clear();
            }
            else if (!_isLoaded && Count == 0 && viewDataCollection.Count > 0)
            {
                // With no per-type breakdown, a single TViewModel placeholder stands for all the
                // source's items, whatever their count.
                if (viewDataCollection.CountPerViewDataType.Keys.Count == 0)
                {
                    if (_parameterlessConstructor == null)
                    {
                        throw new Exception(string.Format("Cannot create dummy view model. ViewModelType '{0}' does not contain a parameterless constructor.", typeof(TViewModel).FullName));
                    }
                    TViewModel viewModelToAdd = (TViewModel)_parameterlessConstructor.Invoke(null);
                    viewModelToAdd.InitNew(null);
                    // InsertItem still raises CollectionChanged, so the placeholder's Deleted
                    // event is hooked like any other item's.
                    InsertItem(0, viewModelToAdd);
                }
                else
                {
                    foreach (var item in viewDataCollection.CountPerViewDataType)
                    {
                        if (item.Value != 0)
                        {
                            // Builds one placeholder per type with a nonzero count, as the view
                            // model type the factory maps it to. Each is inserted at 0, so the
                            // type enumerated last ends up first. The cast throws if the mapped
                            // type does not derive from TViewModel.
                            var viewModelType = ViewModelFactory.GetViewModelTypeByViewDataId(item.Key);
                            var parameterlessConstructor = viewModelType.GetConstructor(Type.EmptyTypes);
                            if (parameterlessConstructor == null)
                            {
                                throw new Exception(string.Format("Cannot create dummy view model. ViewModelType '{0}' does not contain a parameterless constructor.", typeof(TViewModel).FullName));
                            }
                            TViewModel viewModelToAdd = (TViewModel)parameterlessConstructor.Invoke(null);
                            viewModelToAdd.InitNew(null);
                            InsertItem(0, viewModelToAdd);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null clears both lists. Otherwise the data is dispatched on IsSubset, and IsFiltered is
        /// recorded for later read-back.
        /// </summary>
        public void CopyFromViewDataCollection<TViewData>(ViewModel parent, ViewDataCollection<TViewData> viewDatas) where TViewData : ViewData
        {
            if (viewDatas == null)
            {
                if (Count != 0)
                {
                    Clear();
                    _itemsWithoutReadAccess.Clear();
                }
                return;
            }

            if (viewDatas.IsSubset)
            {
                CopyFromViewDataCollectionSubSet(parent, viewDatas.Items);
            }
            else
            {
                CopyFromViewDataCollection(parent, viewDatas.Items);
            }

            _isFiltered = viewDatas.IsFiltered;
        }

        /// <summary>
        /// Empty values clears. Before the first load, the list is rebuilt through
        /// ViewModelFactory.GetOrCreate, with each item routed to the visible or hidden list by the
        /// access check. After loading, it is merged in place: targetIndex is the slot the next
        /// visible item belongs in. Each view data searches forward from targetIndex for an
        /// existing item, then moves that item to the slot, or inserts a new one there. Whatever
        /// remains at or past targetIndex after the loop had no match and is removed.
        /// </summary>
        internal void CopyFromViewDataCollection<TViewData>(ViewModel parentViewModel, List<TViewData> values) where TViewData : ViewData
        {
            if (values.Count == 0)
            {
                if (Count != 0)
                {
                    Clear();
                    _itemsWithoutReadAccess.Clear();
                }
            }
            else if (!_isLoaded)
            {
                if (Count > 0)
                {
                    Clear();
                    _itemsWithoutReadAccess.Clear();
                }
                foreach (TViewData viewData in values)
                {
                    TViewModel viewModelToAdd = ViewModelFactory.GetOrCreate<TViewModel>(parentViewModel, viewData);
                    if (HasAccessRightsToBeListed(viewModelToAdd))
                    {
                        Add(viewModelToAdd);
                    }
                    else
                    {
                        // An item with an invalid id is always kept. One with a valid id is kept
                        // only if no hidden item shares its ViewDataId and none shares the view
                        // data's InstanceId.
                        if (!viewModelToAdd.ViewDataId.IsValid
                            || _itemsWithoutReadAccess.All(vm => vm.ViewDataId != viewModelToAdd.ViewDataId && vm.InstanceId != viewData.InstanceId))
                        {
                            _itemsWithoutReadAccess.Add(viewModelToAdd);
                        }
                    }
                }
            }
            else
            {
                // Example: list [A,B,C], values [C,A]. C is found at 2, Move(2,0) gives [C,A,B]
                // and targetIndex becomes 1. A is found at 1, so it stays and targetIndex becomes
                // 2. The trailing loop removes B, leaving [C,A].
                int targetIndex = 0;

                foreach (TViewData viewData in values)
                {
                    int localTargetIndex = targetIndex;
                    // View data with a valid id is matched by ViewDataId. Unsaved view data is
                    // matched by InstanceId, and only against unsaved items.
                    if (viewData.ViewDataId.IsValid)
                    {
                        for (; localTargetIndex < Count; localTargetIndex++)
                        {
                            TViewModel viewModel = this[localTargetIndex];
                            ViewDataId viewDataId = viewModel.ViewDataId;
                            if ((viewDataId.IsValid || viewModel.InstanceId == viewData.InstanceId) && viewDataId == viewData.ViewDataId)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        while (localTargetIndex < Count)
                        {
                            if (this[localTargetIndex].InstanceId == viewData.InstanceId && !this[localTargetIndex].ViewDataId.IsValid)
                            {
                                break;
                            }

                            localTargetIndex++;
                        }
                    }

                    // No match from targetIndex onward, so the factory supplies the instance.
                    if (localTargetIndex >= Count)
                    {
                        TViewModel viewModelToInsert = ViewModelFactory.GetOrCreate<TViewModel>(parentViewModel, viewData);
                        if (HasAccessRightsToBeListed(viewModelToInsert))
                        {
                            // The factory can return an instance that was hidden earlier, so it
                            // leaves the hidden list before becoming visible.
                            _itemsWithoutReadAccess.Remove(viewModelToInsert);
                            Insert(targetIndex, viewModelToInsert);
                            targetIndex++;
                        }
                        else
                        {
                            // Remove returns false when the item is not listed. It takes the
                            // instance out if the factory returned one that is already visible.
                            Remove(viewModelToInsert);
                            if (!viewModelToInsert.ViewDataId.IsValid
                                || _itemsWithoutReadAccess.All(vm => vm.ViewDataId != viewModelToInsert.ViewDataId && vm.InstanceId != viewModelToInsert.InstanceId))
                            {
                                _itemsWithoutReadAccess.Add(viewModelToInsert);
                            }
                        }
                    }
                    else
                    {
                        TViewModel viewModelToMove = this[localTargetIndex];
                        // The item is refreshed before the access check, because the new data may
                        // change its listing rights.
                        viewModelToMove.InternalCopyFromViewData(viewData);

                        if (!HasAccessRightsToBeListed(viewModelToMove))
                        {
                            // The item goes from visible to hidden. targetIndex is not advanced,
                            // since the removal shifts the following items down into the slot.
                            Remove(this[localTargetIndex]);
                            if (!viewModelToMove.ViewDataId.IsValid
                                || _itemsWithoutReadAccess.All(vm => vm.ViewDataId != viewModelToMove.ViewDataId && vm.InstanceId != viewModelToMove.InstanceId))
                            {
                                _itemsWithoutReadAccess.Add(viewModelToMove);
                            }
                        }
                        else
                        {
                            if (localTargetIndex != targetIndex)
                            {
                                Move(localTargetIndex, targetIndex);
                            }
                            targetIndex++;
                        }
                    }
                }

                // Removing from the end keeps the lower indices valid while the loop runs.
                for (int i = Count - 1; i >= targetIndex; i--)
                {
                    RemoveAt(i);
                }
            }

            // Set even when values was empty, so an empty first load still sends later calls down
            // the merge path.
            _isLoaded = true;
        }

        /// <summary>
        /// Adds and refreshes without removing items that have valid ids, and only when values is
        /// not empty. When loaded, it first drops unsaved items whose InstanceId is absent from
        /// values, then refreshes matching unsaved items or adds new ones through the factory. When
        /// not loaded and empty, it adds one placeholder. When not loaded with items, it does
        /// nothing. _isLoaded is not changed here.
        /// </summary>
        internal void CopyFromViewDataCollectionSubSet<TViewData>(ViewModel parentViewModel, List<TViewData> values) where TViewData : ViewData
        {
            if (values.Count > 0)
            {
                if (_isLoaded)
                {
                    // The reverse loop keeps the remaining indices valid as items are removed.
                    for (int i = Count - 1; i >= 0; i--)
                    {
                        if (!this[i].ViewDataId.IsValid)
                        {
                            if (!values.Any(vd => vd.InstanceId == this[i].InstanceId))
                            {
                                RemoveAt(i);
                            }
                        }
                    }

                    // Enumerates a snapshot, so changes made to values during the loop do not
                    // break the enumeration.
                    foreach (TViewData viewData in values.ToList())
                    {
                        bool viewDataHandled = false;
                        // Applies only to unsaved view data with a positive InstanceId that has an
                        // unsaved visible item of the same instance. The type pattern also screens
                        // out a null result from FirstOrDefault.
                        if (!viewData.ViewDataId.IsValid && viewData.InstanceId > 0 && this.FirstOrDefault(vm => vm.InstanceId == viewData.InstanceId) is TViewModel viewModel && !viewModel.ViewDataId.IsValid)
                        {
                            viewModel.InternalCopyFromViewData(viewData);
                            viewDataHandled = true;
                            if (!HasAccessRightsToBeListed(viewModel))
                            {
                                Remove(viewModel);
                                if (!viewModel.ViewDataId.IsValid
                                    || _itemsWithoutReadAccess.All(vm => vm.ViewDataId != viewModel.ViewDataId && vm.InstanceId != viewModel.InstanceId))
                                {
                                    _itemsWithoutReadAccess.Add(viewModel);
                                }
                                // Skips to the next view data, so the factory branch never sees an
                                // item that was just hidden.
                                continue;
                            }
                        }
                        if (!viewDataHandled)
                        {
                            TViewModel viewModelToAdd = ViewModelFactory.GetOrCreate<TViewModel>(parentViewModel, viewData);
                            if (HasAccessRightsToBeListed(viewModelToAdd))
                            {
                                // Guards against a duplicate when the factory returns an instance
                                // that is already listed.
                                if (!Contains(viewModelToAdd))
                                {
                                    Add(viewModelToAdd);
                                }
                            }
                            else
                            {
                                Remove(viewModelToAdd);
                                if (!viewModelToAdd.ViewDataId.IsValid
                                    || _itemsWithoutReadAccess.All(vm => vm.ViewDataId != viewModelToAdd.ViewDataId && vm.InstanceId != viewData.InstanceId))
                                {
                                    _itemsWithoutReadAccess.Add(viewModelToAdd);
                                }
                            }
                        }
                    }
                }
                else if (Count == 0)
                {
                    if (_parameterlessConstructor == null)
                    {
                        throw new Exception(string.Format("Cannot create dummy view model. ViewModelType '{0}' does not contain a parameterless constructor.", typeof(TViewModel).FullName));
                    }
                    TViewModel viewModelToAdd = (TViewModel)_parameterlessConstructor.Invoke(null);
                    viewModelToAdd.InitNew(null);
                    InsertItem(0, viewModelToAdd);
                }
            }
        }

        /// <summary>
        /// Visible items come first, then hidden ones, so items the session cannot list still
        /// survive a round trip through view data.
        /// </summary>
        public ViewDataCollection<TViewData> GetViewDataCollection<TViewData>() where TViewData : ViewData
        {
            List<TViewData> data = new List<TViewData>(this.Select(viewModel => viewModel.GetViewData<TViewData>()));
            data.AddRange(_itemsWithoutReadAccess.Select(vm => vm.GetViewData<TViewData>()));
            return new ViewDataCollection<TViewData>(data) { IsFiltered = _isFiltered };
        }

        public ViewDataCollection<TViewData> GetViewDataCollection<TViewData>(Func<ViewModel, bool> predicate) where TViewData : ViewData
        {
            // A null predicate keeps every item, in both the visible and the hidden list.
            List<TViewData> data = new List<TViewData>(this.Where(vm => predicate == null || predicate(vm)).Select(viewModel => viewModel.GetViewData<TViewData>()));
            data.AddRange(_itemsWithoutReadAccess.Where(vm => predicate == null || predicate(vm)).Select(vm => vm.GetViewData<TViewData>()));
            return new ViewDataCollection<TViewData>(data) { IsFiltered = _isFiltered };
        }

        /// <summary>
        /// Routes the item by the access check. The hidden list takes it only if it is unsaved, or
        /// if no hidden item shares its ViewDataId or InstanceId. The parent is set whichever list
        /// received it, or even if neither did.
        /// </summary>
        public void Add(ViewModel parentViewModel, TViewModel item)
        {
            if (HasAccessRightsToBeListed(item))
            {
                Add(item);
            }
            else
            {
                if (!item.ViewDataId.IsValid
                    || _itemsWithoutReadAccess.All(vm => vm.ViewDataId != item.ViewDataId && vm.InstanceId != item.InstanceId))
                {
                    _itemsWithoutReadAccess.Add(item);
                }
            }

            item.SetParentViewModel(parentViewModel);
        }

        /// <summary>
        /// Runs action on every collection change except Move, and on each item's PropertyChanged
        /// for the listed names, or for any name when none are given. Items present now are hooked
        /// here, items added later are hooked by the collection handler, and removed items are
        /// unhooked.
        /// </summary>
        public void Observe(ViewModel viewModelToNotify, Action action, params string[] propertyNamesToObeserve)
        {
            PropertyChangedEventHandler onPropertyChanged = (childViewModel, propertyChangedEventArgs) =>
            {
                Notify(propertyChangedEventArgs, action, propertyNamesToObeserve);
            };

            NotifyCollectionChangedEventHandler onCollectionChanged = (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Move)
                {
                    return;
                }

                if (e.NewItems != null)
                {
                    foreach (ViewModel newItem in e.NewItems)
                    {
                        newItem.PropertyChanged += onPropertyChanged;
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (ViewModel oldItem in e.OldItems)
                    {
                        oldItem.PropertyChanged -= onPropertyChanged;
                    }
                }

                // Runs after the new items are hooked, so the action sees a list whose items are
                // already observed.
                action();
            };

            CollectionChanged += onCollectionChanged;

            foreach (var viewModel in Items)
            {
                viewModel.PropertyChanged += onPropertyChanged;
            }
        }

        /// <summary>
        /// Same wiring as the other overload, except that the action receives the sender and the
        /// event args: collection args for list changes and property args for item changes.
        /// </summary>
        public void Observe(ViewModel viewModelToNotify, Action<object, EventArgs> action, params string[] propertyNamesToObeserve)
        {
            PropertyChangedEventHandler onPropertyChanged = (childViewModel, propertyChangedEventArgs) =>
            {
                Notify(childViewModel, propertyChangedEventArgs, action, propertyNamesToObeserve);
            };


            NotifyCollectionChangedEventHandler onCollectionChanged = (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Move)
                {
                    return;
                }

                if (e.NewItems != null)
                {
                    foreach (ViewModel newItem in e.NewItems)
                    {
                        newItem.PropertyChanged += onPropertyChanged;
                    }
                }

                if (e.OldItems != null)
                {
                    foreach (ViewModel oldItem in e.OldItems)
                    {
                        oldItem.PropertyChanged -= onPropertyChanged;
                    }
                }

                action(sender, e);
            };

            CollectionChanged += onCollectionChanged;

            foreach (var viewModel in Items)
            {
                viewModel.PropertyChanged += onPropertyChanged;
            }
        }

        private void Notify(PropertyChangedEventArgs propertyChangedEventArgs, Action action, params string[] propertyNamesToObeserve)
        {
            // An empty name list lets every change through. A change with a null PropertyName
            // passes only in that case.
            if (!propertyNamesToObeserve.Any() || propertyNamesToObeserve.Contains(propertyChangedEventArgs.PropertyName))
            {
                action();
            }
        }

        private void Notify(object sender, PropertyChangedEventArgs propertyChangedEventArgs, Action<object, EventArgs> action, params string[] propertyNamesToObeserve)
        {
            if (!propertyNamesToObeserve.Any() || propertyNamesToObeserve.Contains(propertyChangedEventArgs.PropertyName))
            {
                action(sender, propertyChangedEventArgs);
            }
        }

        /// <summary>
        /// OrderBy buffers all items on first enumeration, so the Moves below do not disturb it.
        /// Each step places the next sorted item at index, and everything before index is already
        /// in place. Example: [3,1,2] → 1 moves from 1 to 0 giving [1,3,2] → 2 moves from 2 to 1
        /// giving [1,2,3] → 3 is already at 2.
        /// </summary>
        public void Sort<TKey>(Func<TViewModel, TKey> keySelector)
        {
            if (Count < 2)
            {
                return;
            }

            var sortedItems = this.OrderBy(keySelector);
            int index = 0;
            foreach (var viewModel in sortedItems)
            {
                int oldIndex = this.IndexOf(viewModel);
                if (oldIndex != index)
                {
                    Move(oldIndex, index);
                }

                index++;
            }
        }

        /// <summary>
        /// Same placement loop as Sort, fed by the descending order.
        /// </summary>
        public void SortDescending<TKey>(Func<TViewModel, TKey> keySelector)
        {
            if (Count < 2)
            {
                return;
            }

            var sortedItems = this.OrderByDescending(keySelector);
            int index = 0;
            foreach (var viewModel in sortedItems)
            {
                int oldIndex = this.IndexOf(viewModel);
                if (oldIndex != index)
                {
                    Move(oldIndex, index);
                }

                index++;
            }
        }

        private bool HasAccessRightsToBeListed(TViewModel viewModel)
        {
            // Listing is allowed with no session, when the default access is All, or when the
            // check is switched off. Only when none of these holds is the item itself asked.
            return (ViewModelService.SessionInfo == null
                   || ViewModelService.SessionInfo.ContextDefaultAccessKind == RiaAccessScopes.AccessKind.All
                   || IgnoreAccessRightCheck
                   || viewModel.HasAccessRightsToBeListed());
        }

        public IEnumerable<TViewModel> GetAllItemsRegardlessOfAccessKind()
        {
            // Union yields visible items first and drops any duplicates by equality.
            return this.Union(_itemsWithoutReadAccess);
        }

        /// <summary>
        /// Read on each access check. Items already placed are not re-checked when it changes.
        /// </summary>
        public bool IgnoreAccessRightCheck { get; set; }
    }
}
