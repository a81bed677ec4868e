using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Enums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Comparers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    /// <summary>
    /// Filter for a single grid column. It holds the condition kind, the value to filter by and the
    /// list of values offered for choice; the choices are refilled whenever the column is assigned.
    /// </summary>
    [ViewModel(typeof(GridColumnFilterViewData))]
    public class GridColumnFilterViewModel : ValidatingViewModel
    {
        #region Private fields
        /// <summary>
        /// The list stops taking values once it holds more than this many, so it can reach 101
        /// entries: the check is "greater than", not "greater or equal".
        /// </summary>
        private const int MAX_FILTERVALUES_IN_LIST = 100;

        private Dictionary<string, string> _availableValues;
        private List<GridColumnFilterConditionKind> _availableFilterConditionKinds;
        private GridColumnFilterConditionKind _filterConditionKind;
        private object _filterValue;
        private GridColumnViewModel _gridColumn;
        #endregion Private fields

        /// <summary>
        /// Initializes a new instance of the <see cref="GridColumnFilterViewModel" /> class.
        /// </summary>
        public GridColumnFilterViewModel()
        {
            // Until a column is assigned, only Equal is offered. Assigning a column replaces
            // this list, and assigning null empties it.
            _availableFilterConditionKinds = new List<GridColumnFilterConditionKind>();
            _availableFilterConditionKinds.Add(GridColumnFilterConditionKind.Equal);

            _availableValues = new Dictionary<string, string>();
        }

        #region Public properties
        /// <summary>
        /// Gets the available values which should be offered in the list of column filters.
        /// The key/value pairs are sorted by the value. 
        /// </summary>
        /// <value>The available values.</value>
        public Dictionary<string, string> AvailableValues
        {
            get
            {
                // A new dictionary is built and sorted by display text on every read, ignoring
                // case. Changes to the returned copy never reach the stored values. The order
                // depends on Dictionary enumeration following insertion order, which holds here
                // because nothing is removed from the copy.
                return _availableValues.OrderBy(kvp => kvp.Value, StringComparer.InvariantCultureIgnoreCase).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }

        /// <summary>
        /// Gets the available filter condition kinds.
        /// </summary>
        /// <value>The available filter condition kinds.</value>
        public List<GridColumnFilterConditionKind> AvailableFilterConditionKinds
        {
            get { return _availableFilterConditionKinds; }
        }

        /// <summary>
        /// Gets/Sets the filter condition kind.
        /// </summary>
        /// <value>The filter condition kind.</value>
        public GridColumnFilterConditionKind FilterConditionKind
        {
            get
            {
                return _filterConditionKind;
            }
            set
            {
                if (_filterConditionKind != value)
                {
                    _filterConditionKind = value;
                    FirePropertyChanged("FilterConditionKind");
                }
            }
        }

        /// <summary>
        /// Gets/Sets the value that should be filtered.
        /// </summary>
        /// <value>The value that should be filtered.</value>
        public object FilterValue
        {
            get
            {
                return _filterValue;
            }
            set
            {
                // This compares object references. A boxed value or a new string equal to the
                // current one still counts as a change and raises the notifications.
                if (_filterValue != value)
                {
                    _filterValue = value;
                    FirePropertyChanged("FilterValue");
                    // IsFilterValueSet is derived from FilterValue, so it must be notified
                    // together with it.
                    FirePropertyChanged("IsFilterValueSet");
                }
            }
        }

        /// <summary>
        /// Gets/Sets the grid column the filter should be applied to.
        /// </summary>
        /// <value>The grid column the filter should be applied to.</value>
        public GridColumnViewModel GridColumn
        {
            get
            {
                return _gridColumn;
            }
            set
            {
                if (_gridColumn != value)
                {
                    // The condition kinds are set before the default values, and both before
                    // GridColumn is notified. Listeners of GridColumn therefore see filled lists.
                    // The condition kinds step also sets FilterConditionKind to the default for
                    // the column's type.
                    _gridColumn = value;
                    InitAvailableConditionKinds();
                    // Old available values are cleared here, so values from a previous column
                    // do not stay in the list.
                    ClearAvailableFilterValues();
                    InitDefaultAvailableFilterColumnValues();
                    FirePropertyChanged("GridColumn");
                }
            }
        }

        private void InitAvailableConditionKinds()
        {
            // The list is cleared in place rather than replaced, so any reference handed out by
            // AvailableFilterConditionKinds sees the new contents.
            _availableFilterConditionKinds.Clear();
            if (GridColumn == null)
            {
                return;
            }

            GridColumnFilterConditionKind filterConditionKindToBeSet;
            _availableFilterConditionKinds.AddRange(
                GridColumnFilter.GetAvailableConditionKinds(GridColumn.TreeQueryPropertyTypeKind, out filterConditionKindToBeSet));
            FilterConditionKind = filterConditionKindToBeSet;
        }

        /// <summary>
        /// Should be called if the visibility of the filterbar changed. Just provide some notifications
        /// that the view can bind correctly again.
        /// </summary>
        internal void NotifyVisibilityChanged()
        {
            // FilterValue is re-raised without being changed, so bindings re-read it after the
            // filter bar is shown or hidden.
            FirePropertyChanged("FilterValue");
        }

        /// <summary>
        /// Gets a value indicating whether the filter is considered to set.
        /// </summary>
        /// <value><c>true</c> if the filter is considered to set; otherwise, <c>false</c>.</value>
        public bool IsFilterValueSet
        {
            get
            {
                return GridColumnFilter.IsFilterValueSet(FilterValue);
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Checks if the value of a column is filtered by this filter
        /// </summary>
        /// <param name="columnValue">Value of the column</param>
        public bool CheckFilter(object columnValue)
        {
            // A filter with no value set lets every value pass.
            if (!IsFilterValueSet)
            {
                return true;
            }
            return GridColumnFilter.CheckFilterCondition(GridColumn, columnValue,
                                                         FilterConditionKind, FilterValue);
        }

        /// <summary>
        /// Clears the available filter values.
        /// </summary>
        public void ClearAvailableFilterValues()
        {
            _availableValues.Clear();
            FirePropertyChanged("AvailableValues");
        }

        /// <summary>
        /// Adds an available filter value to the filter.
        /// </summary>
        /// <param name="filterValue">The filter value.</param>
        public void AddAvailableFilterValue(string filterValue)
        {
            // Trim throws when filterValue is null. The trimmed text is used as both key and
            // display text.
            var cleanedFilterValue = filterValue.Trim();
            AddAvailableFilterValue(cleanedFilterValue, cleanedFilterValue);
        }

        /// <summary>
        /// Adds an available filter value to the filter with a specific value which is represented 
        /// differently in the UI.
        /// </summary>
        /// <param name="filterValueKey">The filter value VALUE.</param>
        /// <param name="filterValue">The filter value UI representation.</param>
        public void AddAvailableFilterValue(string filterValueKey, string filterValue)
        {
            // Values beyond the limit are dropped silently, with no notification.
            if (_availableValues.Count > MAX_FILTERVALUES_IN_LIST)
            {
                // set filter list already full/too much to be prepared to display
                return;
            }

            // A duplicate key is ignored, so the first display text added for a key is the one
            // kept.
            if (_availableValues.ContainsKey(filterValueKey))
            {
                // ignorieren, bereits vorhanden
                return;
            }

            _availableValues.Add(filterValueKey, filterValue);
            FirePropertyChanged("AvailableValues");
        }

        /// <summary>
        /// Adds an available filter value by using the initials calculation.
        /// </summary>
        /// <param name="filterValue">The filter value.</param>
        public void AddAvailableInitialsFilterValue(string filterValue)
        {
            // This check only guards entry to the method. One call can still add several values
            // past the limit, because each add checks the count again.
            if (_availableValues.Count > MAX_FILTERVALUES_IN_LIST)
            {
                // set filter list already full/too much to be prepared to display
                return;
            }

            // One source string may yield several values or null. Each value is trimmed and
            // deduplicated by the single-value overload.
            IEnumerable<string> availableValues = GridColumnFilter.GetInitialsValue(filterValue, false);
            if (availableValues != null)
            {
                foreach (var availableValue in availableValues)
                {
                    AddAvailableFilterValue(availableValue);
                }
            }
        }

        /// <summary>
        /// Adds an available filter value by using the calculation for AssignedResources.
        /// </summary>
        /// <param name="filterValue">The filter value.</param>
        public void AddAvailableAssignedResourcesFilterValue(string filterValue)
        {
            if (_availableValues.Count > MAX_FILTERVALUES_IN_LIST)
            {
                // set filter list already full/too much to be prepared to display
                return;
            }

            IEnumerable<string> availableValues = GridColumnFilter.GetAssignedResourcesValue(filterValue);
            if (availableValues != null)
            {
                foreach (var availableValue in availableValues)
                {
                    AddAvailableFilterValue(availableValue);
                }
            }
        }

        /// <summary>
        /// Adds a some default values for specific values which can be filtered. (e.g. Boolean)
        /// </summary>
        public void InitDefaultAvailableFilterColumnValues()
        {
            if (GridColumn == null)
            {
                return;
            }

            // Named enum values come first. Only when EnumValues is null is the enum type resolved
            // by name.
            if (GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Enum)
            {
                //For UserDefined if GridColumn.EnumValues is not filled, resort to EnumTypeName
                if (GridColumn.EnumValues != null)
                {
                    foreach (var enumValue in GridColumn.EnumValues)
                    {
                        AddAvailableFilterValue(enumValue.Value);
                    }
                }
                else if (!string.IsNullOrWhiteSpace(GridColumn.EnumTypeName))
                {
                    // Type.GetType finds the type only when the name is assembly-qualified or the
                    // type lives in the calling assembly or mscorlib. Otherwise null is returned
                    // and no values are added.
                    Type enumTypeType = Type.GetType(GridColumn.EnumTypeName);
                    if (enumTypeType != null && enumTypeType.IsEnum)
                    {
                        foreach (var value in Enum.GetValues(enumTypeType))
                        {
                            string enumValueName = Enum.GetName(enumTypeType, value);
                            // The key is the enum member name. The display text is localized under
                            // the key "TypeName_MemberName".
                            AddAvailableFilterValue(enumValueName, LocalizationService.Localize(enumTypeType.Name + "_" + enumValueName));
                        }
                    }
                }
            }
            if (GridColumn.TreeQueryPropertyTypeKind == TreeQueryPropertyTypeKind.Boolean)
            {
                // The keys are lowercase "true" and "false", and only the display text is
                // localized.
                AddAvailableFilterValue("true", LocalizationService.Localize("true"));
                AddAvailableFilterValue("false", LocalizationService.Localize("false"));
            }
        }

        #region Validation
        /// <summary>
        /// Validates the GridColumnFilterViewModel.
        /// </summary>
        protected override void Validate()
        {
            ValidateFilterConditionKind();
            ValidateFilterValue();
            ValidateGridColumn();
        }

        /// <summary>
        /// Validates the FilterConditionKind property
        /// </summary>
        private void ValidateFilterConditionKind()
        {
            string error = null;

            SetValidationError("FilterConditionKind", error);
        }

        /// <summary>
        /// Validates the FilterValue property
        /// </summary>
        private void ValidateFilterValue()
        {
            string error = null;

            SetValidationError("FilterValue", error);
        }

        /// <summary>
        /// Validates the GridColumn property
        /// </summary>
        private void ValidateGridColumn()
        {
            string error = null;

            SetValidationError("GridColumn", error);
        }
        #endregion Validation

        #endregion Public methods

        #region Copy methods

        /// <summary>
        /// Copies the data from the given view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (GridColumnFilterViewData)viewData;
        }

        /// <summary>
        /// Copies the data to the given view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (GridColumnFilterViewData)viewData;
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
    }
}
