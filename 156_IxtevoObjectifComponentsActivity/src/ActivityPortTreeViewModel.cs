/*
 * Holds the display state of one port row in an activity tree and fills it from an
 * ActivityPortTreeViewData through CopyFromViewData. Each scalar setter raises a change
 * notification for its own property and for "Item[]", so bindings that read through the string
 * indexer also refresh. The indexer looks in AdditionalValues first and then falls back to the
 * named properties. GetObservedEntityIds and GetDevianceCommandContextEntityIds give the base
 * class the entity ids tied to this row, and child rows live in a private collection that is
 * exposed read-only or as a copied list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// The ViewModel attribute names ActivityPortTreeViewData, the same type that CopyFromViewData
    /// casts its argument to.
    /// </summary>
    [ViewModel(typeof(ActivityPortTreeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ActivityPortTreeViewModel: ViewModel
    {
        
        /// <summary>
        /// Created by InitSubElements in the constructor and never replaced in this class, so
        /// SubElements is non-null from construction on.
        /// </summary>
        private ObservableCompositeList _subElements;
        
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }
        
        /// <summary>
        /// Starts as Name; the setter raises a notification only when the new criterion differs
        /// from the stored one.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }
        
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
        }
        
        /// <summary>
        /// Readonly, so the same instance lives for the whole object; CopyFromViewData refills it,
        /// and AdditionalChildRows and GetTreeGridChildRows read from it.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        
        /// <summary>
        /// Yields ElementId without a null check, so a row with no element still yields one null
        /// entry, unlike GetObservedEntityIds.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return ElementId;
        }
        
        public ActivityPortTreeViewModel()
        {
            InitSubElements();
        }
        
        public bool IsInput
        {
            get
            {
                return _isInput;
            }
            internal set
            {
                if (_isInput != value)
                {
                    _isInput = value;
                    FirePropertyChanged(nameof(IsInput));
                    // Raising "Item[]" tells bindings that go through the indexer to re-read,
                    // because indexer keys such as "IsInput" return these property values.
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private bool _isInput;
        
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private string _name;
        
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private string _stereoTypeName;
        
        public byte[] CurrentStateIcon
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                // Arrays are compared by reference, so assigning a new array with identical bytes
                // still stores it and raises both notifications.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged(nameof(CurrentStateIcon));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private byte[] _currentStateIcon;
        
        public string CurrentStateName
        {
            get
            {
                return _currentStateName;
            }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged(nameof(CurrentStateName));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private string _currentStateName;
        
        public EntityId ElementId
        {
            get
            {
                return _elementId;
            }
            internal set
            {
                // The new id is stored before the comparison, so a version-only change is kept
                // even when no ElementId notification fires.
                var oldValue = _elementId;
                _elementId = value;
                // Fires only on a change of identity. With old null and new X it fires. With old X
                // v1 and new X v2, EqualsIgnoreVersion is true, so nothing fires for ElementId,
                // but "Item[]" below is raised on every assignment, even an unchanged one.
                if (oldValue == null && _elementId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                {
                    FirePropertyChanged(nameof(ElementId));
                }

                FirePropertyChanged("Item[]");
            }
        }
        private EntityId _elementId;
        
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // Follows the same rule as ElementId: stored first, notified by name only when
                // identity changes ignoring version, and "Item[]" raised on every assignment.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }

                FirePropertyChanged("Item[]");
            }
        }
        private EntityId _stereoTypeId;
        
        public EntityId CurrentStateId
        {
            get
            {
                return _currentStateId;
            }
            internal set
            {
                // Follows the same version-insensitive rule as ElementId and StereoTypeId.
                var oldValue = _currentStateId;
                _currentStateId = value;
                if (oldValue == null && _currentStateId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }

                FirePropertyChanged("Item[]");
            }
        }
        private EntityId _currentStateId;
        
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            // Only CopyFromViewData sets this. The comparison is by reference, so a new dictionary
            // with the same entries still raises notifications.
            private set
            {
                if ((_additionalValues != value))
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private Dictionary<string, object> _additionalValues;
        
        /// <summary>
        /// AdditionalValues is checked before the named properties, so a dictionary entry keyed
        /// "Name" hides the Name property here. Unknown keys return null. A null index returns null
        /// when AdditionalValues is null; otherwise Dictionary.ContainsKey throws
        /// ArgumentNullException.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == "IsInput")
                {
                    return IsInput;
                }
                if (index == "Name")
                {
                    return Name;
                }
                if (index == "StereoTypeName")
                {
                    return StereoTypeName;
                }
                if (index == "CurrentStateIcon")
                {
                    return CurrentStateIcon;
                }
                if (index == "CurrentStateName")
                {
                    return CurrentStateName;
                }
                if (index == "ElementId")
                {
                    return ElementId;
                }
                if (index == "StereoTypeId")
                {
                    return StereoTypeId;
                }
                if (index == "CurrentStateId")
                {
                    return CurrentStateId;
                }
                if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }
                if (index == "TimeStamp")
                {
                    return TimeStamp;
                }
                if (index == "ElementTimeStamp")
                {
                    return ElementTimeStamp;
                }
                return null;
            }
        }
        
        /// <summary>
        /// Hides the base member. Each read wraps the same backing collection, so callers see later
        /// changes to it but cannot add or remove rows.
        /// </summary>
        public new ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }
        
        /// <summary>
        /// Returns a new list built from the current rows, so later changes to _additionalChildRows
        /// do not show up in a list already returned.
        /// </summary>
        public new List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> list = new List<ViewModel>();
            list.AddRange(_additionalChildRows);
            return list;
        }
        
        /// <summary>
        /// The cast throws InvalidCastException for any other view data type. Every value goes
        /// through its setter, so only changed values notify, except the three EntityId setters,
        /// which raise "Item[]" on every call. AdditionalValues is assigned last, after the child
        /// rows are refreshed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityPortTreeViewData typedViewData = ((ActivityPortTreeViewData)(viewData));
            IsInput = typedViewData.IsInput;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            CurrentStateIcon = typedViewData.CurrentStateIcon;
            CurrentStateName = typedViewData.CurrentStateName;
            ElementId = typedViewData.ElementId;
            StereoTypeId = typedViewData.StereoTypeId;
            CurrentStateId = typedViewData.CurrentStateId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            TimeStamp = typedViewData.TimeStamp;
            ElementTimeStamp = typedViewData.ElementTimeStamp;
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
            AdditionalValues = typedViewData.AdditionalValues;
        }
        
        /// <summary>
        /// Skips null ids but does not remove duplicates; if EntityId equals ElementId, the same id
        /// is yielded twice.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ElementId != null)
            {
                yield return ElementId;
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
        
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                    FirePropertyChanged("Item[]");
                }
            }
        }
        private string _stereoTypeHierarchy;
        
        /// <summary>
        /// Uses ElementId as the current-state context, so it has no separate backing field and no
        /// notification of its own.
        /// </summary>
        public EntityId CurrentStateContextEntityId
        {
            get
            {
                return ElementId;
            }
        }
        
        /// <summary>
        /// Returns false when ElementId is null; otherwise the answer comes from
        /// ElementId.HasChangeStateAccessKind().
        /// </summary>
        public override bool HasChangeStateAccessKind
        {
            get
            {
                return ElementId != null && ElementId.HasChangeStateAccessKind();
            }
        }
        
        /// <summary>
        /// DateTime is a value type, so equal timestamps do not notify and the default value is
        /// DateTime.MinValue until data is copied in.
        /// </summary>
        public System.DateTime TimeStamp
        {
            get
            {
                return this._timeStamp;
            }
            internal set
            {
                if ((this._timeStamp != value))
                {
                    this._timeStamp = value;
                    this.FirePropertyChanged("TimeStamp");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        private System.DateTime _timeStamp;
        
        /// <summary>
        /// Uses the same value comparison as TimeStamp and is filled from the view data's
        /// ElementTimeStamp in CopyFromViewData.
        /// </summary>
        public System.DateTime ElementTimeStamp
        {
            get
            {
                return this._elementTimeStamp;
            }
            internal set
            {
                if ((this._elementTimeStamp != value))
                {
                    this._elementTimeStamp = value;
                    this.FirePropertyChanged("ElementTimeStamp");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        private System.DateTime _elementTimeStamp;
    }
}
