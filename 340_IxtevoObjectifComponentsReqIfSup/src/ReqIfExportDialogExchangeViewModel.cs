/*
 * Backs an export dialog in which the user picks an exchange and a mapping, keeping both
 * selections as ids inside a child export data view model. Mappings and exchange infos sit in
 * private collections that callers see only through read-only observable wrappers. Choosing an
 * exchange with read access writes its id into the export data and also selects the mapping whose
 * id matches the exchange's mapping id. CopyFromViewData fills the collections and the export data
 * child first, then rebuilds both selections from the stored ids, because those lookups search the
 * freshly loaded collections. Every setter re-runs Validate, where only a missing mapping raises
 * an error.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ReqIfExportDialogExchangeViewData))]
    public class ReqIfExportDialogExchangeViewModel : ValidatingViewModel
    {
        private ReqIfExchangeInfoViewModel _SelectedReqIfExchange;

        public ReqIfExchangeInfoViewModel SelectedReqIfExchange
        {
            get { return _SelectedReqIfExchange; }
            set
            {
                // Compares references, so assigning the instance already selected neither
                // validates nor raises a notification.
                if(_SelectedReqIfExchange != value)
                {
                    var oldValue = _SelectedReqIfExchange;
                    _SelectedReqIfExchange = value;
                    // A null exchange or one without read access clears SelectedReqIfExchangeId.
                    // Both branches write into ReqIfFileExportDataView, which is why
                    // CopyFromViewData only restores this selection once that child exists.
                    if(_SelectedReqIfExchange != null && _SelectedReqIfExchange.HasReadAccessKind)
                    {
                        ReqIfFileExportDataView.SelectedReqIfExchangeId = _SelectedReqIfExchange.EntityId;
                        // Mappings with a null id are skipped, and the version part of the ids is
                        // ignored. If no mapping matches, SelectedMapping keeps its previous
                        // value.
                        var reqIfMapping = ReqIfMappings.FirstOrDefault(cur => cur.EntityId != null && cur.EntityId.EqualsIgnoreVersion(_SelectedReqIfExchange.ReqIfMappingId));
                        if(reqIfMapping != null)
                        {
                            // Assigning through the property rather than the field also writes
                            // SelectedMappingId into the export data and re-validates.
                            SelectedMapping = reqIfMapping;
                        }
                    }
                    else
                    {
                        ReqIfFileExportDataView.SelectedReqIfExchangeId = null;
                    }

                    // Validation runs before the notification, so listeners reacting to the change
                    // already see the updated errors.
                    Validate();
                    FirePropertyChanged("SelectedReqIfExchange");
                }
            }
        }

        private ReqIfMappingViewModel _SelectedMapping;

        public ReqIfMappingViewModel SelectedMapping
        {
            get { return _SelectedMapping; }
            set
            {
                // Like the exchange setter, this writes SelectedMappingId into the export data.
                if(_SelectedMapping != value)
                {
                    var oldValue = _SelectedMapping;
                    _SelectedMapping = value;
                    // Without an export data child the selection is still kept here; it just isn't
                    // written through.
                    if(ReqIfFileExportDataView != null)
                    {
                        // A null selection stores a null id.
                        ReqIfFileExportDataView.SelectedMappingId = _SelectedMapping == null ? null : _SelectedMapping.EntityId;
                    }
                    Validate();
                    FirePropertyChanged("SelectedMapping");
                }
            }
        }

        /// <summary>
        /// Only the CreateItem, Remove and AddChild methods of this class change this collection;
        /// the UI binds to the ReqIfMappings wrapper.
        /// </summary>
        private readonly ViewModelCollection<ReqIfMappingViewModel> _reqIfMappings = new ViewModelCollection<ReqIfMappingViewModel>();

        public ReadOnlyObservableCollection<ReqIfMappingViewModel> ReqIfMappings { get; private set; }

        /// <summary>
        /// With local initialization a new mapping is initialized with this view model's EntityId
        /// and with this instance as parent. Otherwise ViewModelService builds it. In both cases it
        /// is added with this instance as owner and returned to the caller.
        /// </summary>
        public ReqIfMappingViewModel CreateItemInReqIfMappings(bool localInitialization)
        {
            ReqIfMappingViewModel viewModel;
            if(localInitialization)
            {
                viewModel = new ReqIfMappingViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ReqIfMappingViewModel>(this, 0, null);
            }
            _reqIfMappings.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromReqIfMappings(ReqIfMappingViewModel item)
        {
            _reqIfMappings.Remove(item);
        }

        private readonly ViewModelCollection<ReqIfExchangeInfoViewModel> _reqIfExchangeViews = new ViewModelCollection<ReqIfExchangeInfoViewModel>();

        public ReadOnlyObservableCollection<ReqIfExchangeInfoViewModel> ReqIfExchangeViews { get; private set; }

        /// <summary>
        /// Follows the same two paths as CreateItemInReqIfMappings, adding to the exchange
        /// collection instead.
        /// </summary>
        public ReqIfExchangeInfoViewModel CreateItemInReqIfExchangeViews(bool localInitialization)
        {
            ReqIfExchangeInfoViewModel viewModel;
            if(localInitialization)
            {
                viewModel = new ReqIfExchangeInfoViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ReqIfExchangeInfoViewModel>(this, 0, null);
            }
            _reqIfExchangeViews.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// The read-only wrappers follow later changes to the backing collections. The final
        /// Validate records the initial error, since SelectedMapping starts out null.
        /// </summary>
        public ReqIfExportDialogExchangeViewModel()
        {
            ReqIfMappings = new ReadOnlyObservableCollection<ReqIfMappingViewModel>(_reqIfMappings);
            ReqIfExchangeViews = new ReadOnlyObservableCollection<ReqIfExchangeInfoViewModel>(_reqIfExchangeViews);
              
            Validate();
        }

        protected override void Validate()
        {
            ValidateReqIfExchangeViews();
            ValidateReqIfMappings();
            ValidateSelectedReqIfExchange();
            ValidateSelectedMapping();
            ValidateReqIfFileExportDataView();
        }

        private void ValidateReqIfExchangeViews()
        {
            string errorMessage = null;
            SetValidationError("ReqIfExchangeViews", errorMessage);
        }

        private void ValidateReqIfMappings()
        {
            string errorMessage = null;
            SetValidationError("ReqIfMappings", errorMessage);
        }

        private void ValidateSelectedReqIfExchange()
        {
            string errorMessage = null;
            SetValidationError("SelectedReqIfExchange", errorMessage);
        }

        /// <summary>
        /// The only check in this class that can produce a message: it fails whenever no mapping is
        /// selected.
        /// </summary>
        private void ValidateSelectedMapping()
        {
            string errorMessage = null;
            if(SelectedMapping == null)
            {
                errorMessage = "<SelectedMapping> must not be null.";
            }
            SetValidationError("SelectedMapping", errorMessage);
        }

        /// <summary>
        /// Lists the mappings first, then the export data child, then the exchange infos.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_reqIfMappings.Cast<ViewModel>());

            result.Add(_reqIfFileExportDataView);

            result.AddRange(_reqIfExchangeViews.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Dispatches on property name. The export data child goes straight into the field,
        /// skipping the setter's validation and notification. Every child, including those handled
        /// by the base class, gets this instance as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if(propertyName == "ReqIfMappings")
            {
                _reqIfMappings.Add((ReqIfMappingViewModel)childViewModel);
            }
            else if(propertyName == "ReqIfFileExportDataView")
            {
                _reqIfFileExportDataView = (ReqIfFileExportDataViewModel)childViewModel;
            }
            else if(propertyName == "ReqIfExchangeViews")
            {
                _reqIfExchangeViews.Add((ReqIfExchangeInfoViewModel)childViewModel);
            }
            else 
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ReqIfExportDialogExchangeViewData)viewData;
            _reqIfMappings.CopyFromViewDataCollection(this, typedViewData.ReqIfMappings);
            // Null view data clears the child; otherwise the factory returns an existing or new
            // view model with this instance as parent.
            ReqIfFileExportDataView = typedViewData.ReqIfFileExportDataView == null ? null : ViewModelFactory.GetOrCreate<ReqIfFileExportDataViewModel>(this, typedViewData.ReqIfFileExportDataView);
            _reqIfExchangeViews.CopyFromViewDataCollection(this, typedViewData.ReqIfExchangeViews);
            if(ReqIfFileExportDataView != null)
            {
                if(ReqIfFileExportDataView.SelectedMappingId != null)
                {
                    // When no mapping has the stored id, the selection becomes null, and that
                    // change also writes a null SelectedMappingId back into the export data.
                    SelectedMapping = _reqIfMappings.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(ReqIfFileExportDataView.SelectedMappingId));
                }
                else
                {
                    SelectedMapping = null;
                }
                if(ReqIfFileExportDataView.SelectedReqIfExchangeId != null)
                {
                    // The match also requires read access, so a stored id for an unreadable
                    // exchange yields null. This step runs after the mapping is restored, so a
                    // readable exchange's own mapping id can replace the mapping chosen above. For
                    // example, a stored mapping A with a stored exchange that points to mapping B
                    // ends with B selected.
                    SelectedReqIfExchange = _reqIfExchangeViews.FirstOrDefault(cur => cur.EntityId.EqualsIgnoreVersion(ReqIfFileExportDataView.SelectedReqIfExchangeId) && cur.HasReadAccessKind);
                }
                else
                {
                    SelectedReqIfExchange = null;
                }
            }
        }

        /// <summary>
        /// Writes back the mappings and the export data. The selections travel as the ids held in
        /// the export data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ReqIfExportDialogExchangeViewData)viewData;
            typedViewData.ReqIfMappings = _reqIfMappings.GetViewDataCollection<ReqIfMappingViewData>();
            typedViewData.ReqIfFileExportDataView = ReqIfFileExportDataView == null ? null : ReqIfFileExportDataView.GetViewData<ReqIfFileExportDataViewData>();
        }

        /// <summary>
        /// Observes only this view model's own entity, and nothing when it has no id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }
        }

        private ReqIfFileExportDataViewModel _reqIfFileExportDataView;

        public ReqIfFileExportDataViewModel ReqIfFileExportDataView
        {
            get { return _reqIfFileExportDataView; }
            // Takes ownership of a new child by setting its parent, then validates and notifies.
            // Assigning null only clears the reference.
            set
            {
                if(_reqIfFileExportDataView != value)
                {
                    _reqIfFileExportDataView = value;
                    if(_reqIfFileExportDataView != null)
                    {
                        _reqIfFileExportDataView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ReqIfFileExportDataView");
                }
            }
        }

        private void ValidateReqIfFileExportDataView()
        {
            string errorMessage = null;
            SetValidationError("ReqIfFileExportDataView", errorMessage);
        }

        public void RemoveItemFromReqIfExchangeViews(ReqIfExchangeInfoViewModel item)
        {
            _reqIfExchangeViews.Remove(item);
        }
    }
}
