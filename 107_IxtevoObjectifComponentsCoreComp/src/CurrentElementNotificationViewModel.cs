/*
 * Shows whether the current element is observed, along with a list of per-state notification
 * entries, each a StateNotificationViewModel. CopyFromViewData sets IsElementObserved through its
 * setter, which re-runs Validate and notifies when the value differs, then syncs the private state
 * collection against the view data list. CopyToViewData writes both back. StateNotifications is a
 * read-only view of that collection. It changes through CreateItemInStateNotifications,
 * RemoveItemFromStateNotifications and AddChild under the "StateNotifications" key. Validate
 * passes null messages for the flag and then for the list.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(CurrentElementNotificationViewData))]
    public class CurrentElementNotificationViewModel : ValidatingViewModel
    {
        private bool _isElementObserved;
        public bool IsElementObserved
        {
            get => _isElementObserved;
            set
            {
                if (_isElementObserved != value)
                {
                    DeepDebugNotifyPropertyChanging(_isElementObserved);
                    _isElementObserved = value;
                    Validate();
                    FirePropertyChanged("IsElementObserved");
                }
            }
        }

        /// <summary>
        /// Created by its initialiser before the constructor body runs, so the wrapper assigned
        /// there always has a collection to wrap. Items added later show through
        /// StateNotifications.
        /// </summary>
        private readonly ViewModelCollection<StateNotificationViewModel> _stateNotifications = new ViewModelCollection<StateNotificationViewModel>();
        public CurrentElementNotificationViewModel()
        {
            StateNotifications = new ReadOnlyObservableCollection<StateNotificationViewModel>(_stateNotifications);
        }

        protected override void Validate()
        {
            ValidateIsElementObserved();
            ValidateStateNotifications();
        }

        private void ValidateIsElementObserved()
        {
            string isElementObservedValidationMessage = null;
            SetValidationError("IsElementObserved", isElementObservedValidationMessage);
            
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var modelingConfigurationViewData = (CurrentElementNotificationViewData)viewData;
            IsElementObserved = modelingConfigurationViewData.IsElementObserved;
            // The collection is synced with this model as owner, matching what
            // CreateItemInStateNotifications passes when adding.
            _stateNotifications.CopyFromViewDataCollection(this, modelingConfigurationViewData.StateNotifications);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var modelingConfigurationViewData = (CurrentElementNotificationViewData)viewData;
            // Both the observed flag and the state list are written back to the data object.
            modelingConfigurationViewData.IsElementObserved = IsElementObserved;
            modelingConfigurationViewData.StateNotifications = _stateNotifications.GetViewDataCollection<StateNotificationViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        public ReadOnlyObservableCollection<StateNotificationViewModel> StateNotifications { get; private set; }

        /// <summary>
        /// Local initialisation builds the item directly and gives it this model's EntityId and
        /// this model as parent; otherwise ViewModelService creates it with this model as parent.
        /// Both paths add it with this model as owner and return it, so the caller can fill it in.
        /// </summary>
        public StateNotificationViewModel CreateItemInStateNotifications(bool localInitialization)
        {
            StateNotificationViewModel newItem;
            if (localInitialization)
            {
                newItem = new StateNotificationViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<StateNotificationViewModel>(this);
            }
            _stateNotifications.Add(this, newItem);
#pragma warning disable S4487
            return newItem;
#pragma warning restore S4487
        }

        public void RemoveItemFromStateNotifications(StateNotificationViewModel item)
        {
            _stateNotifications.Remove(item);
        }

        private void ValidateStateNotifications()
        {
            string stateNotificationsValidationMessage = null;
            SetValidationError("StateNotifications", stateNotificationsValidationMessage);
            
        }
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // State items are appended after the base children, in collection order.
            children.AddRange(_stateNotifications.Cast<ViewModel>());

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "StateNotifications":
                    // Only the "StateNotifications" key goes into the state collection; any other
                    // key is handed to the base class.
                    _stateNotifications.Add((StateNotificationViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after either branch, so children routed to the base class also get this model
            // as parent.
            childViewModel.SetParentViewModel(this);
        }
    }
}
