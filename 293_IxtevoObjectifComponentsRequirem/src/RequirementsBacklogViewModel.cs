/*
 * Represents a requirements backlog that is filled from and written back to a
 * `RequirementsBacklogViewData`. It holds backlog packages, grid columns, a settings model and a
 * free-form dictionary of additional values. `CopyFromViewData` loads all of these and then sorts
 * each package's sub-elements by the grid columns. The constructor re-sorts whenever a column's
 * `SortIndex` or `SortOrder` changes, unless a refresh is running. The framework builds children
 * through `AddChild`, walks them through `GetChildren`, and observes this model's id plus the
 * query and entity ids of the query and of every package.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>Represents a Requirements backlog.</summary>
    [ViewModel(typeof(RequirementsBacklogViewData))]
    public partial class RequirementsBacklogViewModel : ValidatingViewModel, ISettingsView, ISortableTreeGridView
    {
        /// <summary>
        /// Backing store for `RequirementsBacklogs`. Outside code sees only the read-only wrapper,
        /// so packages change only through `CreateItemInRequirementsBacklogs`,
        /// `RemoveItemFromRequirementsBacklogs`, `AddChild` and `CopyFromViewData`.
        /// </summary>
        private readonly ViewModelCollection<RequirementsBacklogPackageViewModel> _requirementsBacklogs = new ViewModelCollection<RequirementsBacklogPackageViewModel>();

        public RequirementsBacklogViewModel()
        {
            // The wrapper must exist before the column observer below can fire, because its
            // callback iterates `RequirementsBacklogs`.
            RequirementsBacklogs = new ReadOnlyObservableCollection<RequirementsBacklogPackageViewModel>(_requirementsBacklogs);
            InitSubElements();
            // Reacts only to changes of `SortIndex` or `SortOrder` on a column. During a refresh
            // the re-sort is skipped; `CopyFromViewData` sorts every package once loading is done.
            _gridColumns.Observe(this, () =>
            {
                FirePropertyChanged("GridColumns");
                if (!IsRefreshing)
                {
                    foreach (var backlog in RequirementsBacklogs)
                    {
                        TreeQueryViewModelHelper.SortSubElements(backlog, GridColumns, "SubElements");
                    }
                }
            }, new[] { "SortIndex", "SortOrder" });
        }

        public override bool RefreshViewOnManualChildRefresh { get { return true; } }

        public ReadOnlyObservableCollection<RequirementsBacklogPackageViewModel> RequirementsBacklogs { get; private set; }

        /// <summary>Creates a new RequirementsBacklogPackageViewModel and adds it to the RequirementsBacklogs collection of this viewmodel</summary>
        public RequirementsBacklogPackageViewModel CreateItemInRequirementsBacklogs(bool localInitialization)
        {
            RequirementsBacklogPackageViewModel newViewModel;
            // With local initialization the package is built here and given this backlog's
            // `EntityId`. Otherwise the view model service creates it. In both cases it is then
            // added with this backlog as its owner.
            if (localInitialization)
            {
                newViewModel = new RequirementsBacklogPackageViewModel();
                newViewModel.InitNew(EntityId, this);
            }
            else
            {
                newViewModel = ViewModelService.InitViewModel<RequirementsBacklogPackageViewModel>(this);
            }

            _requirementsBacklogs.Add(this, newViewModel);
            return newViewModel;
        }

        /// <summary>Removes an item from the RequirementsBacklogs collection</summary>
        public void RemoveItemFromRequirementsBacklogs(RequirementsBacklogPackageViewModel item)
        {
            _requirementsBacklogs.Remove(item);
        }

        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        /// <summary>
        /// Aggregates the result from the validation from the childmodels and
        /// the own values.
        /// </summary>
        protected override void Validate()
        {
            // Reruns every property rule in turn. Each setter that calls this method causes all
            // six errors to be recomputed, not just its own.
            ValidateRequirementsBacklogs();
            ValidateAdditionalValues();
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateViewSettings();
            ValidateSubElementsSortCriteria();
        }

        /// <summary>
        /// validates all the rules for the RequirementsBacklogs and also
        /// raise the corresponding events for notifying about the result
        /// </summary>
        private void ValidateRequirementsBacklogs()
        {
            string validationError = null;

            base.SetValidationError("RequirementsBacklogs", validationError);
        }

        /// <summary>
        /// validates all the rules for the AdditionalValues and also
        /// raise the corresponding events for notifying about the result
        /// </summary>
        private void ValidateAdditionalValues()
        {
            string validationError = null;

            base.SetValidationError("AdditionalValues", validationError);
        }

        /// <summary>
        /// validates all the rules for the Name and also
        /// raise the corresponding events for notifying about the result
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            base.SetValidationError("Name", validationError);
        }

        /// <summary>
        /// Returns all subviewmodels of type ViewModel.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();


            // Children are appended after the base children in a fixed order: packages first, then
            // the settings model, then the grid columns.
            list.AddRange(_requirementsBacklogs.Cast<ViewModel>());
            list.Add(_viewSettings);

            list.AddRange(_gridColumns.Cast<ViewModel>());

            return list;
        }

        /// <summary>
        /// Adds a viewmodel to the corresponding collection property according
        /// to the propertyName. The childviewModel's parent is set at the end.
        /// </summary>		
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes each child by property name into its field or collection. Unknown names go to
            // the base class. Every path then sets this model as the child's parent.
            if (propertyName == "RequirementsBacklogs")
            {
                _requirementsBacklogs.Add((RequirementsBacklogPackageViewModel)childViewModel);
            }
            else if (propertyName == "ViewSettings")
            {
                // Writes the field directly, bypassing the `ViewSettings` setter, so no validation
                // or change notification runs; the parent is set below instead.
                _viewSettings = (ActivityBacklogSettingsViewModel)childViewModel;
            }
            else if (propertyName == "GridColumns")
            {
                _gridColumns.Add((GridColumnViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (RequirementsBacklogViewData)viewData;

            // Each plain property goes through its setter, so every assignment here that changes a
            // value triggers `Validate` and notifications. The packages and columns are copied in
            // place into the existing collections.
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            _requirementsBacklogs.CopyFromViewDataCollection(this, typedViewData.RequirementsBacklogs);
            // `GetOrCreate` supplies the settings model for the incoming data. Null data clears
            // `ViewSettings`.
            ViewSettings = typedViewData.ViewSettings is not null ? ViewModelFactory.GetOrCreate<ActivityBacklogSettingsViewModel>(this, typedViewData.ViewSettings) : null;
            _gridColumns.CopyFromViewDataCollection(this, typedViewData.GridColumns);

            Name = typedViewData.Name;
            AdditionalValues = typedViewData.AdditionalValues;

            // Sorting runs only after `_gridColumns` has been copied, because the sort reads
            // `GridColumns` for its order.
            foreach (var backlog in RequirementsBacklogs)
            {
                TreeQueryViewModelHelper.SortSubElements(backlog, GridColumns, "SubElements");
            }

            // After each load, the column keyed "AssociatedProjectUsers" is forced to read-only.
            _gridColumns?.Where(c => c.Key == "AssociatedProjectUsers").ForEach(c => c.SetIsReadOnly(true));
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only the packages, the settings and the additional values are written back. `Name`,
            // `StereoTypeHierarchy` and the grid columns are not copied into the view data here.
            var typedViewData = (RequirementsBacklogViewData)viewData;

            typedViewData.RequirementsBacklogs = _requirementsBacklogs.GetViewDataCollection<RequirementsBacklogPackageViewData>();
            typedViewData.ViewSettings = ViewSettings is not null ? ViewSettings.GetViewData<ActivityBacklogSettingsViewData>() : null;
            typedViewData.AdditionalValues = AdditionalValues;
        }


        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when this backlog has no entity id yet.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Ids are yielded lazily, in order, and skip nulls. For example, with a `QueryId` and two
        /// packages, where the first has both ids and the second only an `EntityId`, the sequence
        /// is: own query, package 1 query, package 1 entity, package 2 entity.
        /// </summary>
        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            if (QueryId != null)
            {
                yield return QueryId;
            }

            foreach (var backlog in RequirementsBacklogs)
            {
                if (backlog.QueryId != null)
                {
                    yield return backlog.QueryId;
                }

                if (backlog.EntityId != null)
                {
                    yield return backlog.EntityId;
                }
            }
        }

        public static int CompareRequirementBacklogItems(object x, object y)
        {
            // Reports every pair of items as equal.
            return 0;
        }

        public IEnumerable<ViewModel> GetSettings()
        {
            // Returns a new empty list on each call.
            return new List<ViewModel>();
        }

        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        private EntityId lastSelectedViewModel;

        public void UpdateRowsAlternativeSelection(ViewModel gridViewModel, ViewModel activeRowViewModel)
        {
            // Ignores a repeat of the last selected row, compared by entity id without version, as
            // long as that row is in sync.
            if (lastSelectedViewModel != null && activeRowViewModel != null && activeRowViewModel.ViewModelState != ViewModelState.OutOfSync && lastSelectedViewModel.EqualsIgnoreVersion(activeRowViewModel.EntityId))
            {
                return;
            }

            // An out-of-sync active row is also skipped. A null active row still reaches the
            // helper.
            if (activeRowViewModel is { ViewModelState: ViewModelState.OutOfSync })
            {
                return;
            }

            RequirementBacklogsSelectionHelper.UpdateBacklogRowsSelection(RequirementsBacklogs, gridViewModel.EntityId, activeRowViewModel);
        }

        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // Compares by reference, so a new dictionary with identical contents still
                // triggers validation and notification.
                if (_additionalValues != value)
                {
                    var oldValue = _additionalValues;
                    _additionalValues = value;
                    // run validation for dependent properties
                    Validate();
                    FirePropertyChanged("AdditionalValues");
                    // The indexer reads from this dictionary, so `Item[]` bindings must refresh as
                    // well.
                    FirePropertyChanged("Item[]");
                }
            }
        }
        public object this[string index]
        {
            get
            {
                // A dictionary entry takes precedence over the built-in key. If the dictionary
                // itself holds "StereoTypeHierarchy", that entry is returned instead of the
                // property. Missing keys return null.
                if (_additionalValues is not null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                if (index == "StereoTypeHierarchy")
                {
                    return StereoTypeHierarchy;
                }
                return null;
            }
            set
            {
                // "StereoTypeHierarchy" is routed to its property so that validation and
                // notification run. Every other key is stored in the dictionary, which raises only
                // `Item[]`; `AdditionalValues` is not notified and `Validate` does not run.
                if (index == "StereoTypeHierarchy")
                {
                    StereoTypeHierarchy = (string)value;
                    return;
                }
                // Creates the AdditionalValues dictionary when none was supplied yet.
                (_additionalValues ??= new Dictionary<string, object>())[index] = value;
                FirePropertyChanged("Item[]");
            }
        }
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            get
            {
                // Each read returns a new wrapper over the same column collection, so two reads
                // are different objects that always show the same items.
                return new ReadOnlyObservableCollection<GridColumnViewModel>(this._gridColumns);
            }
        }

        public event System.EventHandler<System.EventArgs> ChildViewModelsChanged;

        public void InvokeChildViewModelsChanged(System.EventArgs e)
        {
            // Raises the event only when there are subscribers.
            if (this.ChildViewModelsChanged is not null)
            {
                this.ChildViewModelsChanged(this, e);
            }
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            // Rows are the backlog packages only; columns and settings are left out. Each call
            // builds a new list.
            var viewModelList = new List<ViewModel>();
            viewModelList.AddRange(_requirementsBacklogs.Cast<ViewModel>());
            return viewModelList;
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            // Settable only from inside the class, in practice through `CopyFromViewData`. A real
            // change reruns `Validate` before the notification is raised.
            private set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // run validation for dependent properties
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
    }
}
