/*
 * Holds one column of a query grid as a bindable view model: what it shows, how it sorts and
 * formats its cells, and whether it is hidden or read-only. Every setter follows one pattern: it
 * does nothing when the new value equals the stored one; otherwise it stores the value, runs
 * Validate and raises PropertyChanged, in that order. CopyFromViewData fills the properties and
 * the nested detail-grid columns from a ColumnViewData through those setters, and CopyToViewData
 * writes every field back. Nested columns enter only through AddChild or CopyFromViewData, and
 * outside code sees them read-only.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using DateTimeFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.DateTimeFormat;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The view model for ColumnViewData: one column of a query grid; its Key finds the row cells.
    /// </summary>
    [ViewModel(typeof(ColumnViewData))]
    public class ColumnViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing fields for the properties below. Write them only through the setters, or
        /// Validate and the change notification are skipped.
        /// </summary>
        private string _key;
        private string _displayName;
        private bool _readOnly;
        /// <summary>
        /// Held by reference: CopyFromViewData and CopyToViewData pass the same Dictionary instance
        /// between the view model and the view data, so changing its entries changes both.
        /// </summary>
        private Dictionary<long, string> _enumValues;
        private PropertyTypeKind _propertyTypeKind;
        private LargeTextFormat _largeTextFormat;
        private long? _sortIndex;
        private SortOrderKind _sortOrder;
        private string _enumTypeName;
        private double? _columnWidth;
        private bool _isHidden;
        private long _index;
        private DateTimeFormat _dateTimeFormat;
        private bool _isUserDefinedProperty;
        private bool _isUtc;
        private bool _isRevisionContext;

        /// <summary>
        /// Columns of a nested detail grid, owned by this column. AddChild and CopyFromViewData
        /// fill it, and GetChildren walks it.
        /// </summary>
        private readonly ViewModelCollection<ColumnViewModel> _detailGridColumns = new ViewModelCollection<ColumnViewModel>();

        public ColumnViewModel()
        {
            // Wraps the private collection: bindings see additions as they happen, but callers
            // cannot add or remove through DetailGridColumns.
            DetailGridColumns = new ReadOnlyObservableCollection<ColumnViewModel>(_detailGridColumns);
        }

        public string Key
        {
            get { return _key; }
            set
            {
                // The equality check keeps a repeated set silent, with no Validate and no
                // PropertyChanged. Strings compare by content here, so a new string with the same
                // text counts as unchanged.
                if (_key != value)
                {
                    _key = value;
                    // Validate runs before the notification, so listeners that read validation
                    // errors on PropertyChanged already see the state for the new value.
                    Validate();
                    FirePropertyChanged(nameof(Key));
                }
            }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    Validate();
                    FirePropertyChanged(nameof(DisplayName));
                }
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(ReadOnly));
                }
            }
        }

        public Dictionary<long, string> EnumValues
        {
            get { return _enumValues; }
            set
            {
                // Reference comparison: a different dictionary with identical entries still counts
                // as a change and fires the notification.
                if (_enumValues != value)
                {
                    _enumValues = value;
                    Validate();
                    FirePropertyChanged(nameof(EnumValues));
                }
            }
        }

        public PropertyTypeKind PropertyTypeKind
        {
            get { return _propertyTypeKind; }
            set
            {
                if (_propertyTypeKind != value)
                {
                    _propertyTypeKind = value;
                    Validate();
                    FirePropertyChanged(nameof(PropertyTypeKind));
                }
            }
        }

        public ReadOnlyObservableCollection<ColumnViewModel> DetailGridColumns { get; private set; }

        public LargeTextFormat LargeTextFormat
        {
            get { return _largeTextFormat; }
            set
            {
                if (_largeTextFormat != value)
                {
                    _largeTextFormat = value;
                    Validate();
                    FirePropertyChanged(nameof(LargeTextFormat));
                }
            }
        }

        /// <summary>
        /// Null means the column takes no part in sorting; otherwise SortOrder gives the direction.
        /// </summary>
        public long? SortIndex
        {
            get { return _sortIndex; }
            set
            {
                // Lifted comparison on long?: setting null when null is stored is no change, while
                // going from null to 0, or from 0 to null, is one.
                if (_sortIndex != value)
                {
                    _sortIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(SortIndex));
                }
            }
        }

        public SortOrderKind SortOrder
        {
            get { return _sortOrder; }
            set
            {
                if (_sortOrder != value)
                {
                    _sortOrder = value;
                    Validate();
                    FirePropertyChanged(nameof(SortOrder));
                }
            }
        }

        public string EnumTypeName
        {
            get { return _enumTypeName; }
            set
            {
                if (_enumTypeName != value)
                {
                    _enumTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(EnumTypeName));
                }
            }
        }

        /// <summary>
        /// Null leaves the width to the grid.
        /// </summary>
        public double? ColumnWidth
        {
            get { return _columnWidth; }
            set
            {
                if (_columnWidth != value)
                {
                    _columnWidth = value;
                    Validate();
                    FirePropertyChanged(nameof(ColumnWidth));
                }
            }
        }

        public bool IsHidden
        {
            get { return _isHidden; }
            set
            {
                if (_isHidden != value)
                {
                    _isHidden = value;
                    Validate();
                    FirePropertyChanged(nameof(IsHidden));
                }
            }
        }

        public long Index
        {
            get { return _index; }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    Validate();
                    FirePropertyChanged(nameof(Index));
                }
            }
        }

        /// <summary>
        /// The type is the EntityEnums DateTimeFormat, chosen by the alias at the top of the file,
        /// not any other DateTimeFormat from the imported namespaces.
        /// </summary>
        public DateTimeFormat DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set
            {
                if (_dateTimeFormat != value)
                {
                    _dateTimeFormat = value;
                    Validate();
                    FirePropertyChanged(nameof(DateTimeFormat));
                }
            }
        }

        public bool IsUserDefinedProperty
        {
            get { return _isUserDefinedProperty; }
            set
            {
                if (_isUserDefinedProperty != value)
                {
                    _isUserDefinedProperty = value;
                    Validate();
                    FirePropertyChanged(nameof(IsUserDefinedProperty));
                }
            }
        }

        public bool IsUtc
        {
            get { return _isUtc; }
            set
            {
                if (_isUtc != value)
                {
                    _isUtc = value;
                    Validate();
                    FirePropertyChanged(nameof(IsUtc));
                }
            }
        }

        public bool IsRevisionContext
        {
            get { return _isRevisionContext; }
            set
            {
                if (_isRevisionContext != value)
                {
                    _isRevisionContext = value;
                    Validate();
                    FirePropertyChanged(nameof(IsRevisionContext));
                }
            }
        }

        #region Validate
        /// <summary>
        /// Every setter calls this after storing its value. The three steps set the error entries
        /// for Key, ColumnWidth and SortIndex; the other properties run it too but have no check of
        /// their own.
        /// </summary>
        protected override void Validate()
        {
            ValidateKey();
            ValidateColumnWidth();
            ValidateSortIndex();
        }

        private void ValidateKey()
        {
            string errorMessage = null;
            SetValidationError(nameof(Key), errorMessage);
        }

        private void ValidateColumnWidth()
        {
            string errorMessage = null;
            SetValidationError(nameof(ColumnWidth), errorMessage);
        }

        private void ValidateSortIndex()
        {
            string errorMessage = null;
            SetValidationError(nameof(SortIndex), errorMessage);
        }
        #endregion

        /// <summary>
        /// Adds the nested detail columns to the base children, so anything that walks the view
        /// model tree through GetChildren also reaches them.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_detailGridColumns.Cast<ViewModel>());
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The string must match the property name exactly; any other name goes to the base
            // class. The cast throws InvalidCastException if a child of another type arrives under
            // this name.
            if (propertyName == "DetailGridColumns")
            {
                _detailGridColumns.Add((ColumnViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for both branches, so every added child points back to this column, whichever
            // collection took it.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when handed any other ViewData type; the same
            // holds in CopyToViewData.
            var typedViewData = (ColumnViewData)viewData;

            // Goes through the setters, so each value that differs from the current one validates
            // and notifies separately, while values already equal stay silent.
            Key = typedViewData.Key;
            DisplayName = typedViewData.DisplayName;
            ReadOnly = typedViewData.ReadOnly;
            EnumValues = typedViewData.EnumValues;
            PropertyTypeKind = typedViewData.PropertyTypeKind;
            LargeTextFormat = typedViewData.LargeTextFormat;
            SortIndex = typedViewData.SortIndex;
            SortOrder = typedViewData.SortOrder;
            EnumTypeName = typedViewData.EnumTypeName;
            ColumnWidth = typedViewData.ColumnWidth;
            IsHidden = typedViewData.IsHidden;
            Index = typedViewData.Index;
            DateTimeFormat = typedViewData.DateTimeFormat;
            IsUserDefinedProperty = typedViewData.IsUserDefinedProperty;
            IsUtc = typedViewData.IsUtc;
            IsRevisionContext = typedViewData.IsRevisionContext;

            // Nested columns are copied last, after this column's own properties, with this column
            // passed as their parent.
            _detailGridColumns.CopyFromViewDataCollection(this, typedViewData.DetailGridColumns);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ColumnViewData)viewData;

            typedViewData.Key = Key;
            typedViewData.DisplayName = DisplayName;
            typedViewData.ReadOnly = ReadOnly;
            typedViewData.EnumValues = EnumValues;
            typedViewData.PropertyTypeKind = PropertyTypeKind;
            typedViewData.LargeTextFormat = LargeTextFormat;
            typedViewData.SortIndex = SortIndex;
            typedViewData.SortOrder = SortOrder;
            typedViewData.EnumTypeName = EnumTypeName;
            typedViewData.ColumnWidth = ColumnWidth;
            typedViewData.IsHidden = IsHidden;
            typedViewData.Index = Index;
            typedViewData.DateTimeFormat = DateTimeFormat;
            typedViewData.IsUserDefinedProperty = IsUserDefinedProperty;
            typedViewData.IsUtc = IsUtc;
            typedViewData.IsRevisionContext = IsRevisionContext;
            // Assigns a collection built from the current child view models, so the view data gets
            // the nested columns as they stand now.
            typedViewData.DetailGridColumns = _detailGridColumns.GetViewDataCollection<ColumnViewData>();
        }

        /// <summary>
        /// Observes at most one entity, this view model's own EntityId, and yields nothing when it
        /// is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
