using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    /// <summary>
    /// Holds the column filters of a tree query and whether the filter bar is shown.
    /// </summary>
    [ViewModel(typeof(GridFilterViewData))]
    public class GridFilterViewModel : ValidatingViewModel
    {
        #region Private fields

        /// <summary>
        /// Readonly, because ColumnFilters wraps this instance. Replacing the field would leave the
        /// wrapper pointing at the old collection.
        /// </summary>
        private readonly ViewModelCollection<GridColumnFilterViewModel> _columnFilters =
           new ViewModelCollection<GridColumnFilterViewModel>();
        private bool _isFilterBarVisible;
        #endregion Private fields
        
        public override bool HasDeleteAccessKind
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GridFilterViewModel"/> class.
        /// </summary>
        public GridFilterViewModel()
        {
            ColumnFilters = new ReadOnlyObservableCollection<GridColumnFilterViewModel>(_columnFilters);

            // Only changes to FilterConditionKind and FilterValue in any column filter re-raise
            // ColumnFilters.
            _columnFilters.Observe(this, OnColumnFiltersChanged, new[] { "FilterConditionKind", "FilterValue" });
        }

        #region Public properties
        /// <summary>
        /// Gets/Sets the indicator if the filter bar in the tree query tree should be displayed.
        /// </summary>
        /// <value><c>true</c> if the filter bar is displayed; otherwise, <c>false</c>.</value>
        public bool IsFilterBarVisible
        {
            get
            {
                return _isFilterBarVisible;
            }
            set
            {
                if (_isFilterBarVisible != value)
                {
                    _isFilterBarVisible = value;

                    // The column filters are notified before IsFilterBarVisible itself is raised,
                    // so their bindings refresh first.
                    foreach (var item in ColumnFilters)
                    {
                        item.NotifyVisibilityChanged();
                    }
                    Validate();
                    FirePropertyChanged("IsFilterBarVisible");
                }
            }
        }

        /// <summary>
        /// Gets a readonly observable collection of column filters.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnFilterViewModel> ColumnFilters { get; private set; }

        /// <summary>
        /// Create a item in the column filters.
        /// </summary>
        /// <param name="localInitialization">if set to <c>true</c> [local initialization].</param>
        /// <returns>The created GridColumnFilterViewModel.</returns>
        public GridColumnFilterViewModel CreateItemInColumnFilters(bool localInitialization)
        {
            GridColumnFilterViewModel newItem;
            if (localInitialization)
            {
                newItem = new GridColumnFilterViewModel();
                // A locally created filter shares this view model's EntityId, and this view model
                // becomes its parent.
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<GridColumnFilterViewModel>(this, 0, null);
            }
            this._columnFilters.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Remove a item from the column filters.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveItemFromColumnFilters(GridColumnFilterViewModel item)
        {
            _columnFilters.Remove(item);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Called if an item of the <see cref="GridFilterViewModel.ColumnFilters"/> changed
        /// </summary>
        private void OnColumnFiltersChanged()
        {
            // Changes made while the bar is hidden raise nothing. Showing the bar re-raises
            // FilterValue on each filter instead.
            if (IsFilterBarVisible)
            {
                FirePropertyChanged("ColumnFilters");
            }
        }


        #region Validation
        /// <summary>
        /// Validates the GridFilterViewModel.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsFilterBarVisible();
            ValidateColumnFilters();
        }

        /// <summary>
        /// Validates the IsFilterBarVisible property
        /// </summary>
        private void ValidateIsFilterBarVisible()
        {
            string error = null;

            SetValidationError("IsFilterBarVisible", error);
        }

        /// <summary>
        /// Validates the ColumnFilters property
        /// </summary>
        private void ValidateColumnFilters()
        {
            string error = null;

            SetValidationError("ColumnFilters", error);
        }
        #endregion Validation

        #endregion Public methods

        #region Copy methods

        /// <summary>
        /// Gets the children.
        /// </summary>
        /// <returns></returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> viewModels = base.GetChildren();
            viewModels.AddRange(_columnFilters.Cast<ViewModel>());
            return viewModels;
        }

        /// <summary>
        /// Adds a child.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ColumnFilters":
                    this._columnFilters.Add((GridColumnFilterViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set for every child, including those handled by the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the data from the given view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (GridFilterViewData)viewData;
            // This goes through the setter, so loading a different visibility also notifies every
            // existing filter and runs validation before the filters are copied.
            IsFilterBarVisible = vd.IsFilterBarVisible;
            _columnFilters.CopyFromViewDataCollection(this, vd.ColumnFilters);
        }

        /// <summary>
        /// Copies the data to the given view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (GridFilterViewData)viewData;
            vd.IsFilterBarVisible = IsFilterBarVisible;
            vd.ColumnFilters = _columnFilters.GetViewDataCollection<GridColumnFilterViewData>();
        }

        /// <summary>
        /// The default binding update recipe.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion Copy methods
        /// <summary>
        /// Try to create a filter for the given grid column.
        /// </summary>
        /// <param name="gridColumn">The GridColumnViewModel.</param>
        /// <param name="columnFilter">The found or created filter for the column gridColumn.</param>
        /// <returns><c>true</c> if a filter can be created for the given GridColumnViewModel and a filter has been found or created; otherwise <c>false</c></returns>
        public bool TryCreateFilterForColumn(GridColumnViewModel gridColumn,out GridColumnFilterViewModel columnFilter)
        {
            // Throws when gridColumn is null. Unsupported property kinds get no filter and return
            // false.
            if (Comparers.GridColumnFilter.IsSupportedFilterPropertyTypeKind(gridColumn.TreeQueryPropertyTypeKind))
            {
                columnFilter =
                    ColumnFilters.FirstOrDefault(f => f.GridColumn == gridColumn);
                if (columnFilter == null)
                {
                    columnFilter = CreateItemInColumnFilters(true);
                    // The column is assigned after the filter is added to the collection, so the
                    // condition kinds and default values are filled once the filter is already
                    // observed.
                    columnFilter.GridColumn = gridColumn;
                }

                return true;
            }
            columnFilter = null;
            return false;
        } 

    }
}
