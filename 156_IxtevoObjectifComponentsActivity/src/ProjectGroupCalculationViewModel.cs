/*
 * Mirrors a project group's calculation data for display, filled from a
 * ProjectGroupCalculationViewData by CopyFromViewData. Group members and extra child rows are kept
 * in two ViewModelCollections, and per-column values sit in a dictionary read through the string
 * indexer. GetChildren and GetTreeGridChildRows list the members before the extra rows, and
 * AddChild sorts incoming children into these collections by property name and makes this object
 * their parent.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModelAttribute(typeof(ProjectGroupCalculationViewData))]
    public class ProjectGroupCalculationViewModel : ViewModel
    {
        #region Private Fields

        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ProjectGroupMemberCalculationViewModel> _groupMembers = new ViewModelCollection<ProjectGroupMemberCalculationViewModel>();
        private Dictionary<string, object> _additionalValues;

        #endregion

        public ProjectGroupCalculationViewModel()
        {
            // The wrapper is built once over _groupMembers, so it shows every later change to that
            // collection.
            GroupMembers = new ReadOnlyObservableCollection<ProjectGroupMemberCalculationViewModel>(_groupMembers);
        }

        /// <summary>
        /// Gets the members of this ProjectGroupCalculationModel.
        /// </summary>
        public ReadOnlyObservableCollection<ProjectGroupMemberCalculationViewModel> GroupMembers
        { get; private set; }

        /// <summary>
        /// Gets a dictionary with values that should be shown as additional values in filters and calculations. The dictionary contains 
        /// values for every column that is defined in the json configuration. The key represents the column name and the value
        /// represents the value of the column.
        /// </summary>
        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // This is a reference comparison, so assigning the same dictionary instance again
                // raises no notification, even if its contents changed.
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    // "Item[]" tells bindings on the indexer to read their values again.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        #region Indexer

        public object this[string index]
        {
            get
            {
                // If the dictionary is null or the key is absent, the result is null instead of an
                // exception.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gets a collection of child rows for a treegrid view. Contains all generated views calculations that are defined in the json configuration.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows
        {
            get
            {
                // Each read returns a new wrapper over the same collection, so two reads give
                // different objects with the same contents.
                return new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);
            }
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            var resultChildren = new List<ViewModel>();
            // Members come first, then the extra rows, and nothing from the base class is added,
            // unlike in GetChildren.
            resultChildren.AddRange(_groupMembers.Cast<ViewModel>());
            resultChildren.AddRange(_additionalChildRows.Cast<ViewModel>());

            return resultChildren;
        }

        protected override List<ViewModel> GetChildren()
        {
            // The base children come first, and the members and extra rows follow in the same
            // order as in GetTreeGridChildRows.
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_groupMembers.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());
            
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "GroupMembers":
                    // The cast throws if a child sent under "GroupMembers" is not a
                    // ProjectGroupMemberCalculationViewModel.
                    _groupMembers.Add((ProjectGroupMemberCalculationViewModel)childViewModel);
                    break;
                case "AdditionalChildRows":
                    _additionalChildRows.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // This runs after every branch, including the base fallback.
            childViewModel.SetParentViewModel(this);
        }

        #region Protected Methods

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataConcrete = (ProjectGroupCalculationViewData)viewData;
            // The child collections are filled before AdditionalValues is set, so the indexer
            // notification comes after the rows are in place.
            _groupMembers.CopyFromViewDataCollection(this, viewDataConcrete.GroupMembers);
            _additionalChildRows.CopyFromViewDataCollection(this, viewDataConcrete.AdditionalChildRows);
            AdditionalValues = viewDataConcrete.AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this object's own EntityId is observed, and nothing is observed while it is
            // null.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        #endregion
    }
}
