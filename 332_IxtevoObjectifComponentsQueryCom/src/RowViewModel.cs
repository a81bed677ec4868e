/*
 * Holds one row of a query grid: its cells in a dictionary keyed by column key, its nested
 * detail-grid rows, and flags for the add record and the active record. Cells are read and written
 * through the string indexer, which raises the "Item[]" notification that WPF bindings on indexers
 * listen for. RefreshRow and CopyFromViewData raise it as well, so those bindings reread.
 * CopyFromViewData and CopyToViewData move the data to and from a RowViewData, and the
 * observed-entity methods report this row's entity plus any extra ids the view data carried. The
 * owning grid is attached through SetGridViewModel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The view model for RowViewData: one row of a query grid, its cells keyed by column key.
    /// </summary>
    [ViewModel(typeof(RowViewData))]
    public class RowViewModel : ValidatingViewModel, IRowViewModel
    {
        /// <summary>
        /// Shared by reference with the RowViewData it was copied from, so the indexer writes into
        /// that same dictionary.
        /// </summary>
        private Dictionary<string, object> _values;
        /// <summary>
        /// Extra entity ids taken from the view data. Changing them raises no notification, and
        /// they are reported only through GetAdditionalObservedEntityIds.
        /// </summary>
        private List<EntityId> _additionalObservedEntityIds;
        private bool _isEntityToCreateRow;
        private bool _isActive;
        /// <summary>
        /// Null until SetGridViewModel is called; IsRevisionContext reads it.
        /// </summary>
        private QueryGridViewModel _queryGridViewModel;

        private readonly ViewModelCollection<RowViewModel> _detailGridRows = new ViewModelCollection<RowViewModel>();

        public RowViewModel()
        {
            DetailGridRows = new ReadOnlyObservableCollection<RowViewModel>(_detailGridRows);
        }

        public Dictionary<string, object> Values
        {
            get { return _values; }
            set
            {
                if (_values != value)
                {
                    _values = value;
                    Validate();
                    FirePropertyChanged(nameof(Values));
                }
            }
        }

        /// <summary>
        /// The cell of the column with the given key; null when the row has no such cell.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // A missing key and a stored null both give null, so callers cannot tell them
                // apart here. A null index makes TryGetValue throw ArgumentNullException.
                object value;
                if (Values != null && Values.TryGetValue(index, out value))
                {
                    return value;
                }
                return null;
            }
            set
            {
                // Writes when the key is new or when the new value is not the same object as the
                // stored one, since object != compares references. With Values null, nothing is
                // stored and the row is not marked dirty.
                if (Values != null && (!Values.ContainsKey(index) || Values[index] != value))
                {
                    Values[index] = value;
                    IsDirty = true;
                }
                // Raised on every set, even when nothing was written, so indexer bindings always
                // reread.
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Stereotype hierarchy of the row's element, as the server sends it.
        /// </summary>
        public string StereoTypeHierarchy { get; private set; }

        #region DetailGridRows

        public ReadOnlyObservableCollection<RowViewModel> DetailGridRows { get; private set; }

        public void RemoveItemFromDetailGridRows(RowViewModel item)
        {
            _detailGridRows.Remove(item);
        }
        #endregion

        /// <summary>
        /// Marks the row the user enters in the grid's add record; it is sent to the server to create
        /// the entity.
        /// </summary>
        public bool IsEntityToCreateRow
        {
            get { return _isEntityToCreateRow; }
            set
            {
                if (_isEntityToCreateRow != value)
                {
                    _isEntityToCreateRow = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEntityToCreateRow));
                }
            }
        }

        /// <summary>
        /// The row the grid's active record shows.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // No equality check and no Validate: every set, even of the same value, raises
                // PropertyChanged.
                _isActive = value;
                FirePropertyChanged(nameof(IsActive));
            }
        }

        /// <summary>
        /// The grid that holds this row, as set by SetGridViewModel.
        /// </summary>
        public QueryGridViewModel QueryGridViewModel
        {
            get { return _queryGridViewModel; }
        }

        public void SetGridViewModel(QueryGridViewModel queryGridViewModel)
        {
            _queryGridViewModel = queryGridViewModel;
        }

        /// <summary>
        /// True when a column of the grid shows revision data.
        /// </summary>
        public bool IsRevisionContext
        {
            get
            {
                var grid = QueryGridViewModel;
                if (grid == null || grid.Columns == null)
                {
                    return false;
                }

                // Computed from the grid's columns on every read. For example, columns whose
                // IsRevisionContext values are false and true give true.
                return grid.Columns.Any(col => col.IsRevisionContext);
            }
        }

        /// <summary>
        /// Lets the grid read all cells again.
        /// </summary>
        public void RefreshRow()
        {
            // No data changes here; the two notifications only make bindings to Values and to
            // single cells read again.
            FirePropertyChanged(nameof(Values));
            FirePropertyChanged("Item[]");
        }

        public bool GetCurrentStateValue(string propertyName, out EntityId currentStateId, out EntityId contextElementId)
        {
            currentStateId = null;
            contextElementId = null;

            // A missing cell, or a value of another type, gives null here, so the method returns
            // false with both out values null.
            StateWithPositionViewData value = this[propertyName] as StateWithPositionViewData;
            if (value == null)
            {
                return false;
            }

            currentStateId = value.EntityId;
            contextElementId = value.ContextElementId;

            // The ids are handed out even when the result is false. For example, a state with a
            // null ContextElementId sets currentStateId but returns false.
            return contextElementId != null && currentStateId != null;
        }

        #region Validate
        protected override void Validate()
        {
            ValidateValues();
            ValidateDetailGridRows();
            ValidateIsEntityToCreateRow();
        }

        private void ValidateValues()
        {
            string errorMessage = null;
            SetValidationError(nameof(Values), errorMessage);
        }

        private void ValidateDetailGridRows()
        {
            string errorMessage = null;
            SetValidationError(nameof(DetailGridRows), errorMessage);
        }

        private void ValidateIsEntityToCreateRow()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsEntityToCreateRow), errorMessage);
        }
        #endregion

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_detailGridRows.Cast<ViewModel>());
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The exact property name picks the private collection, and other names go to the base
            // class. Either way, the child gets this row as its parent below.
            if (propertyName == "DetailGridRows")
            {
                _detailGridRows.Add((RowViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (RowViewData)viewData;

            // Values goes through its setter, which notifies only Values. The "Item[]" raised at
            // the end of this method makes indexer bindings reread too.
            Values = typedViewData.Values;
            // Stored directly, so the extra ids get no validation and no notification.
            _additionalObservedEntityIds = typedViewData.AdditionalObserverdEntityIds;
            IsEntityToCreateRow = typedViewData.IsEntityToCreateRow;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;

            // Detail rows are copied after the row's own values, with this row as their parent.
            _detailGridRows.CopyFromViewDataCollection(this, typedViewData.DetailGridRows);

            FirePropertyChanged("Item[]");
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (RowViewData)viewData;

            typedViewData.Values = Values;
            typedViewData.AdditionalObserverdEntityIds = _additionalObservedEntityIds;
            typedViewData.IsEntityToCreateRow = IsEntityToCreateRow;
            typedViewData.StereoTypeHierarchy = StereoTypeHierarchy;
            typedViewData.DetailGridRows = _detailGridRows.GetViewDataCollection<RowViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            // A null list gives an empty sequence, so callers can always enumerate the result.
            if (_additionalObservedEntityIds == null)
                return Enumerable.Empty<EntityId>();
            return _additionalObservedEntityIds;
        }
    }
}
