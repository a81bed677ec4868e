/*
 * Holds the editable state for one activity reference's earned-value exchange: a remote activity
 * identifier, a list of indicator child view models and one reference view child. It copies that
 * state to and from a matching view data object. CopyFromViewData fills the model through setters
 * and collection helpers, while CopyToViewData writes the stored values back, so the two must list
 * the same members to round-trip. Children join through the create method, through AddChild by
 * property name, or through the reference view setter, and each path sets this object as their
 * parent. Each setter change reruns Validate before raising its notification.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The attribute names the view data type that both copy methods cast to; any other ViewData
    /// passed to them makes the cast throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ActivityReferenceEarnedValueExchangeViewData))]
    public class ActivityReferenceEarnedValueExchangeViewModel : ValidatingViewModel
    {
        private Guid _exchangeRemoteActivityUuid;

        public Guid ExchangeRemoteActivityUuid
        {
            get { return _exchangeRemoteActivityUuid; }
            // Only a different value is stored. Validate runs before the notification, so handlers
            // see refreshed error entries.
            set
            {
                if (_exchangeRemoteActivityUuid != value)
                {
                    var oldValue = _exchangeRemoteActivityUuid;
                    _exchangeRemoteActivityUuid = value;

                    Validate();
                    FirePropertyChanged("ExchangeRemoteActivityUuid");
                }
            }
        }

        /// <summary>
        /// With localInitialization the child is built here and initialised with this object's
        /// EntityId and this as parent; otherwise the view model service builds it. Either way it
        /// is added to the list with this object as owner and returned for the caller to fill.
        /// </summary>
        public KeyPerformanceIndicatorExchangeViewModel CreateItemInKeyPerformanceIndicators(bool localInitialization)
        {
            KeyPerformanceIndicatorExchangeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new KeyPerformanceIndicatorExchangeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<KeyPerformanceIndicatorExchangeViewModel>(this, 0, null);
            }
            _keyPerformanceIndicators.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// The read-only KeyPerformanceIndicators view reflects the removal.
        /// </summary>
        public void RemoveItemFromKeyPerformanceIndicators(KeyPerformanceIndicatorExchangeViewModel item)
        {
            _keyPerformanceIndicators.Remove(item);
        }

        /// <summary>
        /// The field initializer runs before the constructor body, so this list exists when the
        /// constructor wraps it.
        /// </summary>
        private readonly ViewModelCollection<KeyPerformanceIndicatorExchangeViewModel> _keyPerformanceIndicators = new ViewModelCollection<KeyPerformanceIndicatorExchangeViewModel>();
        /// <summary>
        /// A read-only view over the backing list: callers see additions and removals but can
        /// change the list only through the create and remove methods.
        /// </summary>
        public ReadOnlyObservableCollection<KeyPerformanceIndicatorExchangeViewModel> KeyPerformanceIndicators { get; private set; }


        public ActivityReferenceEarnedValueExchangeViewModel()
        {
            KeyPerformanceIndicators = new ReadOnlyObservableCollection<KeyPerformanceIndicatorExchangeViewModel>(_keyPerformanceIndicators);
        }


        /// <summary>
        /// Every setter calls this, so a change to any one property refreshes the error entries for
        /// all three names.
        /// </summary>
        protected override void Validate()
        {
            ValidateExchangeRemoteActivityUuid();
            ValidateKeyPerformanceIndicators();
            ValidateActivityReferenceExchangeView();
        }

        /// <summary>
        /// The string must match the name the setter raises in its notification.
        /// </summary>
        private void ValidateExchangeRemoteActivityUuid()
        {
            string error = null;
            SetValidationError("ExchangeRemoteActivityUuid", error);
        }

        private void ValidateKeyPerformanceIndicators()
        {
            string error = null;
            SetValidationError("KeyPerformanceIndicators", error);
        }

        /// <summary>
        /// Returns the base children, then every indicator in list order, then the reference view.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_keyPerformanceIndicators.Cast<ViewModel>());
            children.Add(_activityReferenceExchangeView);
            return children;
        }

        /// <summary>
        /// Routes a child by the property it belongs to; a child of the wrong type throws from the
        /// cast, and unknown names go to the base class. The parent link is set afterwards on every
        /// path.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "KeyPerformanceIndicators")
            {
                _keyPerformanceIndicators.Add((KeyPerformanceIndicatorExchangeViewModel) childViewModel);
            }
            else if (propertyName == "ActivityReferenceExchangeView")
            {
                // Assigns the field directly, so no Validate pass or change notification happens
                // here.
                _activityReferenceExchangeView = ((ActivityReferenceExchangeViewModel) childViewModel);
            }
            else { base.AddChild(childViewModel, propertyName); }

            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// The identifier goes through its setter, the indicator list is rebuilt by the collection
        /// helper, and the reference view is fetched or created by the factory, or becomes null
        /// when the view data has none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityReferenceEarnedValueExchangeViewData vd = (ActivityReferenceEarnedValueExchangeViewData) viewData;

            ExchangeRemoteActivityUuid = vd.ExchangeRemoteActivityUuid;
            _keyPerformanceIndicators.CopyFromViewDataCollection(this, vd.KeyPerformanceIndicators);
            ActivityReferenceExchangeView = vd.ActivityReferenceExchangeView != null ? ViewModelFactory.GetOrCreate<ActivityReferenceExchangeViewModel>(this, vd.ActivityReferenceExchangeView) : null;
        }

        /// <summary>
        /// Reads backing fields, so nothing is validated or notified; a null reference view is
        /// written as null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityReferenceEarnedValueExchangeViewData vd = (ActivityReferenceEarnedValueExchangeViewData) viewData;

            vd.ExchangeRemoteActivityUuid = _exchangeRemoteActivityUuid;
            vd.KeyPerformanceIndicators = _keyPerformanceIndicators.GetViewDataCollection<KeyPerformanceIndicatorExchangeViewData>();
            vd.ActivityReferenceExchangeView = ActivityReferenceExchangeView != null ? ActivityReferenceExchangeView.GetViewData<ActivityReferenceExchangeViewData>() : null;
        }

        /// <summary>
        /// As an iterator it reads EntityId at enumeration time, yielding one item when set and
        /// none otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private ActivityReferenceExchangeViewModel _activityReferenceExchangeView;

        public ActivityReferenceExchangeViewModel ActivityReferenceExchangeView
        {
            get { return _activityReferenceExchangeView; }
            // Attaching a non-null view makes this object its parent; assigning null skips that
            // but still validates and notifies.
            set
            {
                if (_activityReferenceExchangeView != value)
                {
                    _activityReferenceExchangeView = value;
                    if (_activityReferenceExchangeView != null) { _activityReferenceExchangeView.SetParentViewModel(this); }

                    Validate();
                    FirePropertyChanged("ActivityReferenceExchangeView");
                }
            }
        }

        private void ValidateActivityReferenceExchangeView()
        {
            string error = null;
            SetValidationError("ActivityReferenceExchangeView", error);
        }
    }
}
