/*
 * Holds one requirement row of a requirements hierarchy tree: scalar values that raise change
 * notifications, plus child lists of realizing activities, contained requirements, associated
 * project user views and extra rows. CopyFromViewData fills the row from a
 * RequirementsHierarchyRequirementViewData, loads the child collections and sorts two of them by
 * name, and CopyToViewData writes the scalar values back. A string indexer serves the named
 * properties and a free-form dictionary of extra values, so columns can be bound by key. Most
 * setters run Validate, which clears the error entry of every named property, then raise the
 * property's own change and "Item[]".
 */
#pragma warning disable 1591 // Disable TypeDoc warnings 

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(RequirementsHierarchyRequirementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementsHierarchyRequirementViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Assigned once by InitSubElements in the constructor and never replaced, because
        /// SubElements has no setter.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements 
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Realizing activities are added before contained requirements, so they come first in the
        /// composite. The read-only wrappers must already exist, because their references are what
        /// get added.
        /// </summary>
        private void InitSubElements()
        {
            var list = new ObservableCompositeList();
            list.AddList(RealizingActivities);
            list.AddList(ContainedRequirements);
            _subElements = list;
        }

        /// <summary>
        /// The backing child collections are changed in this class only by AddChild and
        /// CopyFromViewData. Outside code sees the first, second and fourth through read-only
        /// wrappers, so it cannot add or remove rows.
        /// </summary>
        private readonly ViewModelCollection<RequirementsHierarchyRealizingActivityViewModel> _realizingActivities = new();
        private readonly ViewModelCollection<RequirementsHierarchyContainedRequirementViewModel> _containedRequirements = new();
        /// <summary>
        /// Unlike the other three, this collection has no wrapper stored in the constructor and is
        /// exposed only through AdditionalChildRows.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new();
        private readonly ViewModelCollection<AssociatedProjectUserViewModel> _associatedProjectUserViews = new();

        public RequirementsHierarchyRequirementViewModel()
        {
            this.RealizingActivities = new ReadOnlyObservableCollection<RequirementsHierarchyRealizingActivityViewModel>(_realizingActivities);
            this.ContainedRequirements = new ReadOnlyObservableCollection<RequirementsHierarchyContainedRequirementViewModel>(_containedRequirements);
            this.AssociatedProjectUserViews = new ReadOnlyObservableCollection<AssociatedProjectUserViewModel>(_associatedProjectUserViews);
            // Must come after the two wrapper assignments above, otherwise AddList would receive
            // null instead of the child lists.
            InitSubElements();
            // Only the project user views are passed to ObserveChildren; the other child
            // collections are not registered here.
            ObserveChildren(_associatedProjectUserViews);
        }

        private long _workload;
        public long Workload
        {
            get
            {
                return _workload;
            }
            set
            {
                // Assigning the current value again returns early, so no validation or
                // notification runs.
                if (_workload != value)
                {
                    _ = this._workload;
                    _workload = value;
                    // Validate runs before either change event, so handlers of those events run
                    // after every validation entry has been reset.
                    Validate();
                    FirePropertyChanged(nameof(Workload));
                    // "Item[]" is the property name that indexer bindings listen to. It is raised
                    // here because the indexer also returns Workload.
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String != compares text ordinally, so a different instance with the same
                // characters counts as no change.
                if (_name != value)
                {
                    _ = this._name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            set
            {
                if (_stereoTypeName != value)
                {
                    _ = this._stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _currentStateName;
        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }
            set
            {
                if (_currentStateName != value)
                {
                    _ = this._currentStateName;
                    _currentStateName = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentStateName));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Unlike the other setters, this one stores and validates unconditionally and
                // filters only the notification.
                EntityId originalValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // The own change event fires when the id goes from null to non-null, or when the
                // old id is not equal to the new one under EqualsIgnoreVersion. Two ids differing
                // only in version therefore raise nothing here. Null to null raises nothing
                // either.
                if ((originalValue == null && _stereoTypeId != null)
                    || (originalValue != null && !originalValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
                // Raised on every assignment, even when the id is unchanged, so indexer bindings
                // always refresh.
                FirePropertyChanged("Item[]");
            }
        }

        private EntityId _currentStateId;
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            set
            {
                EntityId originalValue = _currentStateId;
                _currentStateId = value;
                Validate();
                if ((originalValue == null && _currentStateId != null)
                    || (originalValue != null && !originalValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
                FirePropertyChanged("Item[]");
            }
        }

        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            set
            {
                // Arrays compare by reference, so a new array with identical bytes still counts as
                // a change and triggers validation and both events.
                if (_currentStateIcon != value)
                {
                    _ = this._currentStateIcon;
                    _currentStateIcon = value;
                    Validate();
                    FirePropertyChanged(nameof(CurrentStateIcon));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        public ReadOnlyObservableCollection<RequirementsHierarchyRealizingActivityViewModel> RealizingActivities { get; private set; }
        public ReadOnlyObservableCollection<RequirementsHierarchyContainedRequirementViewModel> ContainedRequirements { get; private set; }

        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            // Only CopyFromViewData assigns this. The comparison is by reference, so reassigning
            // the same dictionary instance does nothing, even if its contents were edited.
            private set
            {
                if (this._additionalValues != value)
                {
                    _ = this._additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Lets columns bind by key. Keys are matched case-sensitively against the property names
        /// listed below.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // The extra-values dictionary is checked first. An entry keyed "Name" would
                // therefore shadow the Name property on reads.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else if (index == nameof(Workload))
                {
                    return this.Workload;
                }
                else if (index == nameof(Name))
                {
                    return this.Name;
                }
                else if (index == nameof(StereoTypeName))
                {
                    return this.StereoTypeName;
                }
                else if (index == nameof(CurrentStateName))
                {
                    return this.CurrentStateName;
                }
                else if (index == nameof(StereoTypeId))
                {
                    return this.StereoTypeId;
                }
                else if (index == nameof(CurrentStateId))
                {
                    return this.CurrentStateId;
                }
                else if (index == nameof(CurrentStateIcon))
                {
                    return this.CurrentStateIcon;
                }
                else if (index == nameof(StereoTypeHierarchy))
                {
                    return this.StereoTypeHierarchy;
                }
                else if (index == nameof(AssociatedProjectUsers))
                {
                    return this.AssociatedProjectUsers;
                }
                else if (index == nameof(TimeStamp))
                {
                    return this.TimeStamp;
                }
                // Any other key gives null, including IsExpanded and the child collection names,
                // which have no branch here.
                return null;
            }
            set
            {
                // Writes to a named property go through that property's setter, so they get the
                // usual validation and notifications.
                if (index == nameof(Workload))
                {
                    // Unboxing needs an exact long. Assigning a boxed int such as 5 throws
                    // InvalidCastException, 5L works, and null throws NullReferenceException.
                    this.Workload = (long)value;
                }
                else if (index == nameof(Name))
                {
                    this.Name = (string)value;
                }
                else if (index == nameof(StereoTypeName))
                {
                    this.StereoTypeName = (string)value;
                }
                else if (index == nameof(CurrentStateName))
                {
                    this.CurrentStateName = (string)value;
                }
                else if (index == nameof(StereoTypeId))
                {
                    this.StereoTypeId = (EntityId)value;
                }
                else if (index == nameof(CurrentStateId))
                {
                    this.CurrentStateId = (EntityId)value;
                }
                else if (index == nameof(CurrentStateIcon))
                {
                    this.CurrentStateIcon = (byte[])value;
                }
                else if (index == nameof(StereoTypeHierarchy))
                {
                    this.StereoTypeHierarchy = (string)value;
                }
                else if (index == nameof(AssociatedProjectUsers))
                {
                    // AssociatedProjectUsers is a string, so the value must be a string or null,
                    // otherwise the cast throws.
                    this.AssociatedProjectUsers = (string)value;
                }
                else
                {
                    // Every other key lands here, including TimeStamp, which has no setter branch.
                    // The dictionary is created on first use. These writes skip Validate and raise
                    // only "Item[]", and later reads of the same key return the stored object.
                    _additionalValues ??= new Dictionary<string, object>();
                    _additionalValues[index] = value;
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Wraps the backing collection in a new read-only view on every read, so two reads give
        /// different wrapper instances.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new(_additionalChildRows);

        /// <summary>
        /// Builds a fresh flat list for the tree grid in this order: realizing activities,
        /// contained requirements, then extra rows. Associated project user views are left out,
        /// unlike in GetChildren. Changing the returned list does not touch the backing
        /// collections.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var treeGridChildRows = new List<ViewModel>();
            treeGridChildRows.AddRange(_realizingActivities.Cast<ViewModel>());
            treeGridChildRows.AddRange(_containedRequirements.Cast<ViewModel>());
            treeGridChildRows.AddRange(_additionalChildRows.Cast<ViewModel>());

            return treeGridChildRows;
        }

        /// <summary>
        /// Called from most property setters, so every change re-runs all fifteen checks rather
        /// than just the one for the changed property.
        /// </summary>
        protected override void Validate()
        {
            ValidateWorkload();
            ValidateName();
            ValidateStereoTypeName();
            ValidateCurrentStateName();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateCurrentStateIcon();
            ValidateRealizingActivities();
            ValidateContainedRequirements();
            ValidateAdditionalValues();
            ValidateStereoTypeHierarchy();
            ValidateIsExpanded();
            ValidateAssociatedProjectUsers();
            ValidateAssociatedProjectUserViews();
            ValidateTimeStamp();
        }

        /// <summary>
        /// Each validator in this class passes a null message, which leaves the named property
        /// without an error. To add a real rule, a validator would compute errorMessage before this
        /// call.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateCurrentStateName()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateCurrentStateId()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateId", errorMessage);
        }

        private void ValidateCurrentStateIcon()
        {
            string errorMessage = null;
            SetValidationError("CurrentStateIcon", errorMessage);
        }

        private void ValidateAdditionalValues()
        {
            string errorMessage = null;
            SetValidationError("AdditionalValues", errorMessage);
        }

        /// <summary>
        /// Starts from the base class's children, then appends all four child collections. Unlike
        /// GetTreeGridChildRows, this list includes the associated project user views.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_realizingActivities);
            children.AddRange(_containedRequirements);
            children.AddRange(_associatedProjectUserViews);
            children.AddRange(_additionalChildRows);
            return children;
        }

        /// <summary>
        /// Routes a child to a collection by the property name it belongs to. The casts throw
        /// InvalidCastException if the child's type does not match the chosen collection.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case nameof(RealizingActivities):
                {
                    _realizingActivities.Add((RequirementsHierarchyRealizingActivityViewModel)childViewModel);
                    break;
                }
                case nameof(ContainedRequirements):
                {
                    _containedRequirements.Add((RequirementsHierarchyContainedRequirementViewModel)childViewModel);
                    break;
                }
                case nameof(AssociatedProjectUserViews):
                {
                    _associatedProjectUserViews.Add((AssociatedProjectUserViewModel)childViewModel);
                    break;
                }
                case nameof(AdditionalChildRows):
                {
                    _additionalChildRows.Add(childViewModel);
                    break;
                }
                default:
                {
				    // Names this class does not handle go to the base implementation.
				    base.AddChild(childViewModel, propertyName);
                    break;
                }
            }
            // Runs after every branch, including the base one, so each added child gets this row
            // as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is of any other type.
            RequirementsHierarchyRequirementViewData viewDataObject = (RequirementsHierarchyRequirementViewData)viewData;

            // Copy the properties
            Workload = viewDataObject.Workload;
            // Each assignment goes through the public setter, so loading runs Validate and raises
            // notifications once per changed value.
            Name = viewDataObject.Name;
            StereoTypeName = viewDataObject.StereoTypeName;
            CurrentStateName = viewDataObject.CurrentStateName;
            StereoTypeId = viewDataObject.StereoTypeId;
            CurrentStateId = viewDataObject.CurrentStateId;
            CurrentStateIcon = viewDataObject.CurrentStateIcon;
            // StereoTypeHierarchy, AssociatedProjectUsers and TimeStamp are read here but are not
            // included in CopyToViewData.
            StereoTypeHierarchy = viewDataObject.StereoTypeHierarchy;
            AssociatedProjectUsers = viewDataObject.AssociatedProjectUsers;
            TimeStamp = viewDataObject.TimeStamp;

            // Copy children
            _realizingActivities.CopyFromViewDataCollection(this, viewDataObject.RealizingActivities);
            // Children are loaded after the scalar values and before AdditionalValues, so the
            // dictionary swap comes last.
            _containedRequirements.CopyFromViewDataCollection(this, viewDataObject.ContainedRequirements);
            _associatedProjectUserViews.CopyFromViewDataCollection(this, viewDataObject.AssociatedProjectUserViews);
            _additionalChildRows.CopyFromViewDataCollection(this, viewDataObject.AdditionalChildRows);
            // Goes through the private setter, which skips the update when it is the same
            // dictionary instance.
            AdditionalValues = viewDataObject.AdditionalValues;

            // Sort children
            _realizingActivities.Sort((x, y) => { return x.Name != null && y.Name != null ? x.Name.CompareTo(y.Name) : 0; });
            // Uses the same ordering as the line above. Names compare with string.CompareTo, which
            // is culture-sensitive, so "Beta","Alpha" becomes "Alpha","Beta". A pair where either
            // name is null compares as equal.
            _containedRequirements.Sort((x, y) => { return x.Name != null && y.Name != null ? x.Name.CompareTo(y.Name) : 0; });
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the scalar values and AdditionalValues flow back. Child collections are read
            // from view data but never written to it here.
            RequirementsHierarchyRequirementViewData viewDataObject = (RequirementsHierarchyRequirementViewData)viewData;

            // Copy the properties
            viewDataObject.Workload = Workload;
            viewDataObject.Name = Name;
            viewDataObject.StereoTypeName = StereoTypeName;
            viewDataObject.CurrentStateName = CurrentStateName;
            viewDataObject.StereoTypeId = StereoTypeId;
            viewDataObject.CurrentStateId = CurrentStateId;
            viewDataObject.CurrentStateIcon = CurrentStateIcon;
            viewDataObject.AdditionalValues = AdditionalValues;
        }

        /// <summary>
        /// A lazy iterator that reads the ids when it is enumerated, not when it is called. It
        /// yields from zero to three ids, in the order of own entity, stereotype and current state,
        /// and skips any that are null.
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
            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        private void ValidateWorkload()
        {
            string errorMessage = null;
            SetValidationError("Workload", errorMessage);
        }
        
        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _ = this._stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        private void ValidateRealizingActivities()
        {
            string errorMessage = null;
            SetValidationError("RealizingActivities", errorMessage);
        }

        private void ValidateContainedRequirements()
        {
            string errorMessage = null;
            SetValidationError("ContainedRequirements", errorMessage);
        }

        /// <summary>
        /// A plain auto-property, so setting it raises no change notification and runs no
        /// validation.
        /// </summary>
        public bool IsExpanded { get; set; }

        private void ValidateIsExpanded()
        {
            string errorMessage = null;
            SetValidationError("IsExpanded", errorMessage);
        }

        private string _associatedProjectUsers;
        public string AssociatedProjectUsers
        {
            get
            {
                return _associatedProjectUsers;
            }
            set
            {
                if (_associatedProjectUsers != value)
                {
                    _ = this._associatedProjectUsers;
                    _associatedProjectUsers = value;
                    Validate();
                    FirePropertyChanged(nameof(AssociatedProjectUsers));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Assigned in the constructor as a wrapper over _associatedProjectUserViews. The private
        /// setter is not used anywhere else here.
        /// </summary>
        public ReadOnlyObservableCollection<AssociatedProjectUserViewModel> AssociatedProjectUserViews { get; private set; }

        private void ValidateAssociatedProjectUsers()
        {
            string errorMessage = null;
            SetValidationError("AssociatedProjectUsers", errorMessage);
        }

        private void ValidateAssociatedProjectUserViews()
        {
            string errorMessage = null;
            SetValidationError("AssociatedProjectUserViews", errorMessage);
        }

        private DateTime _timeStamp;
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
            // Only code in the same assembly can set this. Unlike the other setters it does not
            // call Validate, but it does raise "Item[]" because the indexer returns it.
            internal set
            {
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged(nameof(TimeStamp));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Clears the TimeStamp entry on each Validate call, even though TimeStamp changes never
        /// trigger validation themselves.
        /// </summary>
        private void ValidateTimeStamp()
        {
            string errorMessage = null;
            SetValidationError("TimeStamp", errorMessage);
        }
    }
}

#pragma warning restore 1591 // Restore TypeDoc warnings
