/*
 * Holds one cost-center row of time-recording data: its stereotype, name, short name and cost
 * center id, a list of per-day working-time child view models, extra child rows and a dictionary
 * of extra column values. CopyFromViewData loads these from CostCenterTimeRecordingViewData. When
 * the parent is a project or organization time-recording view model, it then pads the per-day list
 * to cover the parent's interval, recalculates the row summary and fires a column-summary change.
 * The string indexer lets columns read named properties or extra values by key, and the setters
 * raise "Item[]" so indexer bindings refresh. CopyToViewData writes most of this state back.
 */
#region Using
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewData;
#endregion

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(CostCenterTimeRecordingViewData))]
    public class CostCenterTimeRecordingViewModel : ValidatingViewModel
    {
        #region Fields
        /// <summary>
        /// Per-day child view models. They are exposed read-only through
        /// CostCenterWorkingTimesPerDay and are filled both from view data and by padding to the
        /// parent's interval.
        /// </summary>
        readonly ViewModelCollection<CostCenterWorkingTimePerDayViewModel> _costCenterWorkingTimesPerDay = new ViewModelCollection<CostCenterWorkingTimePerDayViewModel>();
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private EntityId _costCenterId;
        private string _name;

        /// <summary>
        /// Maps an integer key to a per-day item. Existing items are keyed by their position in the
        /// per-day list, and padded items by their day offset from the interval start. The
        /// dictionary is rebuilt on each fill.
        /// </summary>
        private Dictionary<int, CostCenterWorkingTimePerDayViewModel> _workingTimePerDayByDate = new Dictionary<int, CostCenterWorkingTimePerDayViewModel>();
        /// <summary>
        /// Extra child rows copied from view data; they are reported as children and as tree-grid
        /// child rows.
        /// </summary>
        readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();

        /// <summary>
        /// Created in the constructor, then recalculated from the per-day items at the end of
        /// CopyFromViewData.
        /// </summary>
        TimeRecordingUtil.RowSummary _rowSummary;
        /// <summary>
        /// Extra column values, read and written through the string indexer and replaced as a whole
        /// when view data is copied in.
        /// </summary>
        private Dictionary<string, object> _additionalValues;
        private string _shortName;
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// The private per-day list is wrapped once, so the public collection reflects later adds
        /// and removes without being reassigned.
        /// </summary>
        public CostCenterTimeRecordingViewModel()
        {
            CostCenterWorkingTimesPerDay = new ReadOnlyObservableCollection<CostCenterWorkingTimePerDayViewModel>(_costCenterWorkingTimesPerDay);
            _rowSummary = new TimeRecordingUtil.RowSummary(Visibility.Visible, 0, 0);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs every per-property check, and each check passes a null error for its property.
        /// Every property setter here except CostCenterId's calls this after storing its value.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeId();
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateCostCenterId();
            ValidateCostCenterWorkingTimesPerDay();
            ValidateAdditionalValues();
            ValidateShortName();
        }
        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }
        private void ValidateCostCenterWorkingTimesPerDay()
        {
            string error = null;
            SetValidationError(nameof(CostCenterWorkingTimesPerDay), error);
        }


        /// <summary>
        /// Creates a per-day item in one of two ways: locally, initialized with this row's EntityId
        /// and this row as parent, or through ViewModelService. It then appends the item to the
        /// per-day list. The item is not entered into the key dictionary until the next fill
        /// rebuilds it.
        /// </summary>
        public CostCenterWorkingTimePerDayViewModel CreateItemInCostCenterWorkingTimesPerDay(bool localInitialization)
        {
            CostCenterWorkingTimePerDayViewModel owd;
            if (localInitialization)
            {
                owd = new CostCenterWorkingTimePerDayViewModel();
                owd.InitNew(this.EntityId, this);
            }
            else
            {
                owd = ViewModelService.InitViewModel<CostCenterWorkingTimePerDayViewModel>(this, 0);
            }
            _costCenterWorkingTimesPerDay.Add(this, owd);
            return owd ;
        }
        public void RemoveItemFromCostCenterWorkingTimesPerDay(CostCenterWorkingTimePerDayViewModel item)
        {
            _costCenterWorkingTimesPerDay.Remove(item);
        }

        /// <summary>
        /// Yields only the non-null ids among the row's own entity, its stereotype and its cost
        /// center; a row with no stereotype, for example, yields two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            if (CostCenterId != null)
            {
                yield return CostCenterId;
            }
        }

        /// <summary>
        /// Returns base children first, then per-day items, then additional rows, so the framework
        /// reaches all three sets.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_costCenterWorkingTimesPerDay.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A child arriving for one of the two collection properties goes into the matching private
        /// list, and any other property name goes to the base. The parent link is set afterwards in
        /// every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(CostCenterWorkingTimesPerDay))
            {
                _costCenterWorkingTimesPerDay.Add((CostCenterWorkingTimePerDayViewModel)childViewModel);
            }
            else if (propertyName == nameof(AdditionalChildRows))
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Order matters here. The per-day list must be copied before
        /// FillCostCenterWorkingTimesPerDayViewModels keys and pads it. The summary is computed
        /// only after padding, so it sees the final list.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var ocrsvd = (CostCenterTimeRecordingViewData)viewData;
            StereoTypeHierarchy = ocrsvd.StereoTypeHierarchy;
            StereoTypeId = ocrsvd.StereoTypeId;
            Name = ocrsvd.Name;
            ShortName = ocrsvd.ShortName;
            CostCenterId = ocrsvd.CostCenterId;
            _costCenterWorkingTimesPerDay.CopyFromViewDataCollection(this, ocrsvd.CostCenterWorkingTimesPerDay);
            _additionalChildRows.CopyFromViewDataCollection(this, ocrsvd.AdditionalChildRows);
            AdditionalValues = ocrsvd.AdditionalValues;

            // The interval comes from the parent. Under any other parent type no padding happens,
            // and the per-day list stays as copied.
            if (ParentViewModel is ProjectTimeRecordingViewModel projectTimeRecordingViewModel)
            {
                this.FillCostCenterWorkingTimesPerDayViewModels(
                    projectTimeRecordingViewModel.IntervalStartDate,
                    projectTimeRecordingViewModel.IntervalEndDate);
            }
            else if (ParentViewModel is OrganizationTimeRecordingViewModel organizationTimeRecordingViewModel)
            {
                this.FillCostCenterWorkingTimesPerDayViewModels(
                    organizationTimeRecordingViewModel.IntervalStartDate,
                    organizationTimeRecordingViewModel.IntervalEndDate);
            }

            _rowSummary.CalculateTotalActual(_costCenterWorkingTimesPerDay);
            TimeRecordingUtil.FireColumnSummaryChanged(this);
        }

        /// <summary>
        /// Rebuilds the key dictionary from the current per-day list, adds missing items for the
        /// interval, then raises a change named "CostCenterWorkingTimePerDayByDate".
        /// </summary>
        public void FillCostCenterWorkingTimesPerDayViewModels(DateTime intervalStart, DateTime intervalEnd)
        {
            UpdateWorkingTimesPerDayFromExistingWorkingTimes();
            CreateNewWorkingTimeViewModelsForInterval(intervalStart, intervalEnd);
            FirePropertyChanged("CostCenterWorkingTimePerDayByDate");
        }

        /// <summary>
        /// Clearing first stops keys from an earlier fill from surviving. Afterwards the keys run
        /// from 0 to Count-1 in list order, whatever each item's Date is.
        /// </summary>
        private void UpdateWorkingTimesPerDayFromExistingWorkingTimes()
        {
            _workingTimePerDayByDate.Clear();
            for (int i = 0; i < _costCenterWorkingTimesPerDay.Count; i++)
            {
                _workingTimePerDayByDate.Add(i, _costCenterWorkingTimesPerDay[i]);
            }
        }

        /// <summary>
        /// Walks every calendar day from the start date to the end date inclusive, ignoring time
        /// parts, and creates an item only for day offsets not already keyed. Example: with 3
        /// existing items and a 7-day interval, offsets 0 to 2 are found, and 4 new items are
        /// created for offsets 3 to 6, dated start+3 to start+6. If the end falls before the start,
        /// the loop body never runs.
        /// </summary>
        private void CreateNewWorkingTimeViewModelsForInterval(DateTime intervalStart, DateTime intervalEnd)
        {
            for (DateTime date = intervalStart.Date; date <= intervalEnd.Date; date = date.Date.AddDays(1))
            {
                int day = (date.Date - intervalStart.Date).Days;
                if (!_workingTimePerDayByDate.ContainsKey(day))
                {
                    var costCenterWorkingTimePerDayViewModel = new CostCenterWorkingTimePerDayViewModel();
                    costCenterWorkingTimePerDayViewModel.InitNew(EntityId, this);
                    costCenterWorkingTimePerDayViewModel.Date = date;
                    // New days start with zero planned time. Each new item is keyed by its offset,
                    // so a later lookup by day finds it.
                    costCenterWorkingTimePerDayViewModel.PlannedWorkingTime = 0;
                    _costCenterWorkingTimesPerDay.Add(costCenterWorkingTimePerDayViewModel);
                    _workingTimePerDayByDate.Add(day, costCenterWorkingTimePerDayViewModel);
                }
            }
        }
        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }
        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeHierarchy), error);
        }
        private void ValidateCostCenterId()
        {
            string error = null;
            SetValidationError(nameof(CostCenterId), error);
        }


        /// <summary>
        /// Writes the stereotype id, both names, the cost center, the per-day items and the extra
        /// values. StereoTypeHierarchy and the additional child rows are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var ocrsvd = (CostCenterTimeRecordingViewData)viewData;
            ocrsvd.StereoTypeId = StereoTypeId;
            ocrsvd.Name = Name;
            ocrsvd.ShortName = ShortName;
            ocrsvd.CostCenterId = CostCenterId;
            ocrsvd.CostCenterWorkingTimesPerDay = _costCenterWorkingTimesPerDay.GetViewDataCollection<CostCenterWorkingTimePerDayViewData>();
            ocrsvd.AdditionalValues = AdditionalValues;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The value is always stored and validated. A StereoTypeId change is raised only when the
        /// value goes from null to non-null or differs by EqualsIgnoreVersion, so a change in
        /// version alone raises nothing. "Item[]" is raised every time.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so assigning an equal string runs no validation and
                // raises no events.
                if (_name != value)
                {
                    _ = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _ = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public EntityId CostCenterId
        {
            get { return _costCenterId; }
            // The only assignment here is in CopyFromViewData. It does not call Validate. The same
            // null-or-EqualsIgnoreVersion rule as StereoTypeId decides whether a change is raised.
            private set
            {
                EntityId oldValue = _costCenterId;
                _costCenterId = value;
                if (oldValue == null && _costCenterId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_costCenterId))
                {
                    FirePropertyChanged(nameof(CostCenterId));
                }
            }
        }

        public ReadOnlyObservableCollection<CostCenterWorkingTimePerDayViewModel> CostCenterWorkingTimesPerDay { get; private set; }

        /// <summary>
        /// Always empty.
        /// </summary>
        public IEnumerable<CostCenterTimeRecordingViewModel> SubElements => Enumerable.Empty<CostCenterTimeRecordingViewModel>();
        /// <summary>
        /// Exposes the same dictionary instance that the fill methods clear and refill in place, so
        /// anyone holding the reference sees later fills.
        /// </summary>
        public Dictionary<int, CostCenterWorkingTimePerDayViewModel> ActivityWorkingTimePerDayByDate
        {
            get { return _workingTimePerDayByDate; }
        }

        public TimeRecordingUtil.RowSummary RowSummary
        {
            get { return _rowSummary; }
        }

        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // Compares by reference, so passing the same dictionary instance raises nothing
                // even if its contents changed.
                if (_additionalValues != value)
                {
                    _ = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Reads look in AdditionalValues first, so an extra value keyed "Name" hides the Name
        /// property. Next come the four named properties, and any other key returns null. Writes
        /// take the reverse order: the four named keys always set the properties, and any other key
        /// is stored in AdditionalValues, which must be non-null at that point.
        /// </summary>
        public object this[string index]
        {
            get { return _additionalValues != null && _additionalValues.ContainsKey(index) ? _additionalValues[index] : (index == nameof(StereoTypeHierarchy) ? StereoTypeHierarchy : index == nameof(StereoTypeId) ? StereoTypeId : index == nameof(Name) ? Name : index == nameof(ShortName) ? ShortName : (object)null); }
            set
            {
                if (index == nameof(StereoTypeHierarchy))
                {
                    StereoTypeHierarchy = (string)value;
                }
                else if (index == nameof(StereoTypeId))
                {
                    StereoTypeId = (EntityId)value;
                }
                else if (index == nameof(Name))
                {
                    Name = (string)value;
                }
                else if (index == nameof(ShortName))
                {
                    ShortName = (string)value;
                }
                else
                {
                    _additionalValues[index] = value;
                    // Writing into the dictionary raises no AdditionalValues change, so only
                    // "Item[]" refreshes indexer bindings.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Builds a new read-only wrapper on each get, so two reads return different objects over
        /// the same list.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows { get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); } }
        /// <summary>
        /// Returns a new list holding only the additional rows; per-day items are not included.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(_additionalChildRows.Cast<ViewModel>());

            return childRows;
        }

        private void ValidateAdditionalValues()
        {
            string error = null;
            SetValidationError(nameof(AdditionalValues), error);
        }
        public string ShortName
        {
            get { return _shortName; }
            set
            {
                if (_shortName != value)
                {
                    _ = _shortName;
                    _shortName = value;
                    Validate();
                    FirePropertyChanged(nameof(ShortName));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private void ValidateShortName()
        {
            string error = null;
            SetValidationError(nameof(ShortName), error);
        }
        #endregion
    }
}
