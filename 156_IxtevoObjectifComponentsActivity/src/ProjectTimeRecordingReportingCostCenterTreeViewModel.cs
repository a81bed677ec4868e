/*
 * Holds one cost-center row of time-recording report data: stereotype, name, short name, a list of
 * per-interval working-time child view models, extra child rows and a dictionary of extra values.
 * CopyFromViewData loads these from ProjectTimeRecordingReportingCostCenterTreeViewData. It then
 * indexes the interval items by a string key built from each item's start date and time-scale
 * unit, which lets GetScaledValue look up one attribute for one interval. The string indexer
 * serves named properties and extra values by key, and the setters raise "Item[]" so indexer
 * bindings refresh. CopyToViewData writes part of the state back.
 */
#region Using
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
#endregion

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(ProjectTimeRecordingReportingCostCenterTreeViewData))]
    public class ProjectTimeRecordingReportingCostCenterTreeViewModel : ValidatingViewModel, IRowViewModel
    {
        #region Fields
        readonly ViewModelCollection<WorkingTimePerIntervalViewModel> _workingTimePerInterval = new ViewModelCollection<WorkingTimePerIntervalViewModel>();
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        /// <summary>
        /// Maps an interval key to its interval item. It is rebuilt only in CopyFromViewData, so
        /// items added later through CreateItemInWorkingTimePerInterval cannot be found by key
        /// until the next copy.
        /// </summary>
        private Dictionary<string, WorkingTimePerIntervalViewModel> _workingTimePerIntervalDictionary = new Dictionary<string, WorkingTimePerIntervalViewModel>();
        /// <summary>
        /// Extra child rows from view data; they are listed among the children and returned by
        /// GetTreeGridChildRows.
        /// </summary>
        readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private string _name;

        #region IRowViewModel
        public string Name
        {
            get { return _name; }
            set
            {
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
        /// <summary>
        /// The value is always stored and validated. A StereoTypeId change is raised only on a move
        /// from null to non-null or on a difference by EqualsIgnoreVersion. "Item[]" is raised
        /// every time.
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
        #endregion
        #endregion

        #region Constructor/Destructor
        public ProjectTimeRecordingReportingCostCenterTreeViewModel()
        {
            WorkingTimePerInterval = new ReadOnlyObservableCollection<WorkingTimePerIntervalViewModel>(_workingTimePerInterval);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns 0 for a blank attribute or interval key, and for an interval key with no indexed
        /// item. Otherwise it returns the interval item's value for the attribute. To match, the
        /// interval key must equal the string CreateIntervalKeys produced during the last
        /// CopyFromViewData.
        /// </summary>
        public double GetScaledValue(string attributeKey, string intervalKey)
        {
            if (string.IsNullOrWhiteSpace(attributeKey) || string.IsNullOrWhiteSpace(intervalKey))
            {
                return 0;
            }

            if (_workingTimePerIntervalDictionary.TryGetValue(intervalKey, out var workingTimePerIntervalViewModel))
            {
                return workingTimePerIntervalViewModel.GetWorkingTimeValue(attributeKey);
            }

            return 0;
        }

        /// <summary>
        /// Runs each per-property check, and each check passes a null error. The setters of Name,
        /// StereoTypeId, StereoTypeHierarchy, ShortName and AdditionalValues call this after
        /// storing their value.
        /// </summary>
        protected override void Validate()
        {
            ValidateStereoTypeId();
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateWorkingTimePerInterval();
            ValidateCostCenterId();
            ValidateAdditionalValues();
            ValidateShortName();
        }
        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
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
        public ReadOnlyObservableCollection<WorkingTimePerIntervalViewModel> WorkingTimePerInterval { get; private set; }


        /// <summary>
        /// The interval list is copied before the key dictionary is rebuilt, so the keys describe
        /// the items just loaded. The old keys are cleared first, so intervals no longer present
        /// drop out.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var ptrrctd = (ProjectTimeRecordingReportingCostCenterTreeViewData)viewData;
            StereoTypeId = ptrrctd.StereoTypeId;
            Name = ptrrctd.Name;
            StereoTypeHierarchy = ptrrctd.StereoTypeHierarchy;
            ShortName = ptrrctd.ShortName;
            this._workingTimePerInterval.CopyFromViewDataCollection(this, ptrrctd.WorkingTimePerInterval);
            this._additionalChildRows.CopyFromViewDataCollection(this, ptrrctd.AdditionalChildRows);
            AdditionalValues = ptrrctd.AdditionalValues;

            // A fixed culture is passed instead of the current one, so key building does not
            // follow the current thread's culture. Callers of GetScaledValue must form their
            // interval keys the same way to match.
            CultureInfo cultureInfo = new CultureInfo("de-DE");
            _workingTimePerIntervalDictionary.Clear();
            foreach (WorkingTimePerIntervalViewModel workingTimePerIntervalViewModel in WorkingTimePerInterval)
            {
                string intervalKey = TimeRecordingReportingViewModelService.CreateIntervalKeys(workingTimePerIntervalViewModel.IntervalStartDate, workingTimePerIntervalViewModel.TimeScaleUnit, cultureInfo);
                // When two items produce the same key, the first in list order is kept and the
                // later ones cannot be reached by key.
                if (!_workingTimePerIntervalDictionary.ContainsKey(intervalKey))
                {
                    _workingTimePerIntervalDictionary.Add(intervalKey, workingTimePerIntervalViewModel);
                }
            }
            // Raised once after the whole rebuild, since the dictionary instance itself is never
            // replaced.
            FirePropertyChanged(nameof(WorkingTimePerIntervalDictionary));
        }

        public Dictionary<string, WorkingTimePerIntervalViewModel> WorkingTimePerIntervalDictionary { get { return this._workingTimePerIntervalDictionary; } }


        /// <summary>
        /// Writes the stereotype id, short name, interval items and extra values. Name,
        /// StereoTypeHierarchy and the additional child rows are not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var ptrrctd = (ProjectTimeRecordingReportingCostCenterTreeViewData)viewData;
            ptrrctd.StereoTypeId = StereoTypeId;
            ptrrctd.ShortName = ShortName;
            ptrrctd.WorkingTimePerInterval = this._workingTimePerInterval.GetViewDataCollection<WorkingTimePerIntervalViewData>();
            ptrrctd.AdditionalValues = AdditionalValues;
        }
        /// <summary>
        /// Creates an interval item either locally, initialized with this row's EntityId and this
        /// row as parent, or through ViewModelService, then appends it. It is not added to the key
        /// dictionary.
        /// </summary>
        public WorkingTimePerIntervalViewModel CreateItemInWorkingTimePerInterval(bool localInitialization)
        {
            WorkingTimePerIntervalViewModel owd;
            if (localInitialization)
            {
                owd = new WorkingTimePerIntervalViewModel();
                owd.InitNew(this.EntityId, this);
            }
            else
            {
                owd = ViewModelService.InitViewModel<WorkingTimePerIntervalViewModel>(this, 0);
            }
            _workingTimePerInterval.Add(this, owd);
            return owd ;
        }

        /// <summary>
        /// Yields only the non-null ids among the row's own entity and its stereotype.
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
        }
        public void RemoveItemFromWorkingTimePerInterval(WorkingTimePerIntervalViewModel item)
        {
            _workingTimePerInterval.Remove(item);
        }
        private void ValidateWorkingTimePerInterval()
        {
            string error = null;
            SetValidationError(nameof(WorkingTimePerInterval), error);
        }
        /// <summary>
        /// Returns base children first, then interval items, then additional rows.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_workingTimePerInterval.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            return children;
        }
        #endregion

        #region Properties
        private EntityId _costCenterId;
        /// <summary>
        /// Has only a private setter, which does not call Validate. A change is raised only on a
        /// move from null to non-null or on a difference by EqualsIgnoreVersion.
        /// </summary>
        public EntityId CostCenterId
        {
            get { return _costCenterId; }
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
        #endregion

        /// <summary>
        /// A child arriving for one of the two collection properties goes into the matching private
        /// list, and any other name goes to the base. The parent link is set in every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(WorkingTimePerInterval))
            {
                _workingTimePerInterval.Add((WorkingTimePerIntervalViewModel)childViewModel);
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

        private Dictionary<string, object> _additionalValues;

        /// <summary>
        /// Reads check AdditionalValues first, so an extra value can hide a named property, and
        /// unknown keys return null. Writes always send the four named keys to their properties,
        /// and all other keys go to AdditionalValues.
        /// </summary>
        public object this[string index]
        {
            get { return _additionalValues != null && _additionalValues.ContainsKey(index) ? _additionalValues[index] : (index == nameof(StereoTypeId) ? StereoTypeId : index == nameof(Name) ? Name : index == nameof(StereoTypeHierarchy) ? StereoTypeHierarchy : index == nameof(ShortName) ? ShortName : (object)null); }
            set
            {
                if (index == nameof(StereoTypeId))
                {
                    StereoTypeId = (EntityId)value;
                }
                else if (index == nameof(Name))
                {
                    Name = (string)value;
                }
                else if (index == nameof(StereoTypeHierarchy))
                {
                    StereoTypeHierarchy = (string)value;
                }
                else if (index == nameof(ShortName))
                {
                    ShortName = (string)value;
                }
                else
                {
                    // Writing here requires AdditionalValues to be non-null. Only "Item[]" is
                    // raised, with no AdditionalValues change.
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // Compares by reference, so reassigning the same dictionary instance raises
                // nothing.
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
        /// Builds a new read-only wrapper on each get, so two reads return different objects over
        /// the same list.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows { get { return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows); } }
        /// <summary>
        /// Returns a new list holding only the additional rows; interval items are not included.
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
        private string _shortName;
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
    }
}
