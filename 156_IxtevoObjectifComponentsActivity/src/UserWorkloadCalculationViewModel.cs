/*
 * Represents a workload calculation row in a tree grid. Its child rows are typed project-user rows
 * plus untyped additional rows, and named extra values are read through a string indexer.
 * CopyFromViewData fills both row collections and then replaces the value dictionary. Replacing
 * the dictionary raises notifications for both the property and the indexer, so bindings on either
 * refresh. GetTreeGridChildRows and GetChildren both list project users before additional rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(UserWorkloadCalculationViewData))]
    public class UserWorkloadCalculationViewModel : ViewModel
    {
        private readonly ViewModelCollection<ProjectUserWorkloadCalculationViewModel> _projectUsers = new ViewModelCollection<ProjectUserWorkloadCalculationViewModel>();
        /// <summary>
        /// Typed as plain ViewModel, so AddChild stores additional rows without a cast.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private Dictionary<string, object> _additionalValues;

        public UserWorkloadCalculationViewModel()
        {
            this.ProjectUsers = new ReadOnlyObservableCollection<ProjectUserWorkloadCalculationViewModel>(_projectUsers);
        }

        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // Reference comparison: assigning the same dictionary instance raises nothing,
                // even if its contents were changed.
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged(nameof(AdditionalValues));
                    // index get is also dependent
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Returns null both for a missing key and when no dictionary is set, so a stored null
        /// cannot be told apart from an absent key. A null index throws from ContainsKey once a
        /// dictionary exists.
        /// </summary>
        public object this[string index]
        {
            get
            {
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Each read builds a new wrapper, but every wrapper views the same underlying collection.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        /// <summary>
        /// Returns a fresh list on each call, with project users first and then additional rows.
        /// Changing that list leaves the model untouched. Unlike GetChildren, it leaves out the
        /// base class's children.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            var childRows = new List<ViewModel>();
            childRows.AddRange(_projectUsers.Cast<ViewModel>());
            childRows.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childRows;
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_projectUsers.Cast<ViewModel>());
			list.AddRange(_additionalChildRows.Cast<ViewModel>());
			
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Each name selects its collection. A non-matching type under ProjectUsers throws
                // InvalidCastException.
                case nameof(ProjectUsers):
                    _projectUsers.Add((ProjectUserWorkloadCalculationViewModel)childViewModel);
                    break;
                case nameof(AdditionalChildRows):
                    _additionalChildRows.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        public ReadOnlyObservableCollection<ProjectUserWorkloadCalculationViewModel> ProjectUsers { get; }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UserWorkloadCalculationViewData)viewData;
            _projectUsers.CopyFromViewDataCollection(this, data.ProjectUsers);
            _additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
            // Assigned after both collections, so the indexer notification comes once the rows are
            // loaded.
            AdditionalValues = data.AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's EntityId alone, or nothing while it is null.
            if (EntityId != null) yield return EntityId;
        }
    }
}
