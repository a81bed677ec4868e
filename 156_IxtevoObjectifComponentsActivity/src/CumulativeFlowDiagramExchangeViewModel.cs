/*
 * Models one cumulative flow diagram exchange. It holds a remote element Guid, an owned collection
 * of data point child models and an optional activity reference child model. CopyFromViewData
 * rebuilds all three from view data, and CopyToViewData writes them back. The children are reached
 * through GetChildren, and AddChild wires them in by property name. Outside code sees the data
 * points only through a read-only wrapper. It adds or removes points with
 * CreateItemInCumulativeFlowDiagramDataPoints and RemoveItemFromCumulativeFlowDiagramDataPoints.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(CumulativeFlowDiagramExchangeViewData))]
    public class CumulativeFlowDiagramExchangeViewModel : ValidatingViewModel
    {
        #region ExchangeRemoteElementUuid

        private Guid _exchangeRemoteElementUuid;
        public Guid ExchangeRemoteElementUuid
        {
            get { return _exchangeRemoteElementUuid; }
            set
            {
                // Guid is a value type, so equality is by value and reassigning the same Guid does
                // nothing.
                if(_exchangeRemoteElementUuid != value)
                {
                    var oldValue = _exchangeRemoteElementUuid;
                    _exchangeRemoteElementUuid = value;

                    Validate();
                    FirePropertyChanged(nameof(ExchangeRemoteElementUuid));
                }
            }
        }

        #endregion ExchangeRemoteElementUuid

        #region CumulativeFlowDiagramDataPoints

        /// <summary>
        /// This collection is the only writable store of data points. Every add and remove goes
        /// through it, and the public wrapper reflects its contents.
        /// </summary>
        private readonly ViewModelCollection<CumulativeFlowDiagramExchangeDataPointViewModel> _cumulativeFlowDiagramDataPoints = new ViewModelCollection<CumulativeFlowDiagramExchangeDataPointViewModel>();
        /// <summary>
        /// Set once in the constructor to wrap the private collection, so consumers can observe
        /// changes but cannot add or remove items directly.
        /// </summary>
        public ReadOnlyObservableCollection<CumulativeFlowDiagramExchangeDataPointViewModel> CumulativeFlowDiagramDataPoints { get; private set; }
        public CumulativeFlowDiagramExchangeDataPointViewModel CreateItemInCumulativeFlowDiagramDataPoints(bool localInitialization)
        {
            CumulativeFlowDiagramExchangeDataPointViewModel item;
            // With local initialization, the point is built here and InitNew is given this model's
            // EntityId and this model as parent. Otherwise ViewModelService supplies an
            // initialized instance for this parent.
            if (localInitialization)
            {
                item = new CumulativeFlowDiagramExchangeDataPointViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<CumulativeFlowDiagramExchangeDataPointViewModel>(this);
            }
            // The new point is added in both cases, and the same instance is returned so the
            // caller can fill in its date and states.
            _cumulativeFlowDiagramDataPoints.Add(this, item);
            return item;
        }
        /// <summary>
        /// Removes the given point from the backing collection; the read-only wrapper shows the
        /// removal as well.
        /// </summary>
        public void RemoveItemFromCumulativeFlowDiagramDataPoints(CumulativeFlowDiagramExchangeDataPointViewModel item)
        {
            _cumulativeFlowDiagramDataPoints.Remove(item);
        }

        #endregion CumulativeFlowDiagramDataPoints


        /// <summary>
        /// Builds the wrapper over the already-initialized backing collection, so the wrapper is
        /// never null after construction.
        /// </summary>
        public CumulativeFlowDiagramExchangeViewModel()
        {
            CumulativeFlowDiagramDataPoints = new ReadOnlyObservableCollection<CumulativeFlowDiagramExchangeDataPointViewModel>(_cumulativeFlowDiagramDataPoints);
        }

        /// <summary>
        /// Runs the validators for the Guid, the data points and the reference view in turn. Each
        /// one passes a null error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateExchangeRemoteElementUuid();
            ValidateCumulativeFlowDiagramDataPoints();
        
            ValidateActivityReferenceExchangeView();
        }

        private void ValidateExchangeRemoteElementUuid()
        {
            string validationError = null;
            SetValidationError(nameof(ExchangeRemoteElementUuid), validationError);
        }

        private void ValidateCumulativeFlowDiagramDataPoints()
        {
            string validationError = null;
            SetValidationError(nameof(CumulativeFlowDiagramDataPoints), validationError);
        }


        #region ViewData handling

        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (CumulativeFlowDiagramExchangeViewData) viewData;
            this.ExchangeRemoteElementUuid = localViewData.ExchangeRemoteElementUuid;
            // The points are copied through the collection helper instead of a setter, so this
            // line calls neither Validate nor FirePropertyChanged itself.
            this._cumulativeFlowDiagramDataPoints.CopyFromViewDataCollection(this, localViewData.CumulativeFlowDiagramDataPoints);
            // A null reference view in the data clears the child. Otherwise
            // ViewModelFactory.GetOrCreate supplies the model, and the setter attaches it to this
            // parent.
            this.ActivityReferenceExchangeView = (localViewData.ActivityReferenceExchangeView != null) ? ViewModelFactory.GetOrCreate<ActivityReferenceExchangeViewModel>(this, localViewData.ActivityReferenceExchangeView) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (CumulativeFlowDiagramExchangeViewData) viewData;
            localViewData.ExchangeRemoteElementUuid = this.ExchangeRemoteElementUuid;
            // The collection helper converts each point back into its view data type.
            localViewData.CumulativeFlowDiagramDataPoints = _cumulativeFlowDiagramDataPoints.GetViewDataCollection<CumulativeFlowDiagramExchangeDataPointViewData>();
            localViewData.ActivityReferenceExchangeView = (this.ActivityReferenceExchangeView != null) ? ActivityReferenceExchangeView.GetViewData<ActivityReferenceExchangeViewData>() : null;
        }

        #endregion

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

        }

        #region child view models

        /// <summary>
        /// Starts from the base children, then appends every data point and finally the activity
        /// reference field as it stands.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_cumulativeFlowDiagramDataPoints);
            children.Add(_activityReferenceExchangeView);
            return children;
        }

        /// <summary>
        /// Routes a child by property name: data points join the collection, the reference view
        /// replaces the field, and any other name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if(propertyName == nameof(CumulativeFlowDiagramDataPoints))
                _cumulativeFlowDiagramDataPoints.Add((CumulativeFlowDiagramExchangeDataPointViewModel)childViewModel);
            else if(propertyName == nameof(ActivityReferenceExchangeView))
                _activityReferenceExchangeView = (ActivityReferenceExchangeViewModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);

            // Runs for every route, including the base one, so each added child ends up with this
            // model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
    
        #region ActivityReferenceExchangeView

        private ActivityReferenceExchangeViewModel _activityReferenceExchangeView;
        public ActivityReferenceExchangeViewModel ActivityReferenceExchangeView
        {
            get { return _activityReferenceExchangeView; }
            set
            {
                // Reference comparison: assigning the same instance again does nothing.
                if(!ReferenceEquals(_activityReferenceExchangeView, value))
                {
                    _activityReferenceExchangeView = value;
                    if(_activityReferenceExchangeView != null)
                    {
                        // The parent link is set before Validate and the change event, so handlers
                        // already see an attached child.
                        _activityReferenceExchangeView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ActivityReferenceExchangeView));
                }
            }
        }


        #endregion ActivityReferenceExchangeView

        private void ValidateActivityReferenceExchangeView()
        {
            string validationError = null;
            SetValidationError(nameof(ActivityReferenceExchangeView), validationError);
        }

    }
}
