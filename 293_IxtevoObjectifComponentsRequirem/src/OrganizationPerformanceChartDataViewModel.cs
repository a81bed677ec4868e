/*
 * Presents one organization row of a performance chart as a tree node holding its projects, nested
 * child organizations and extra rows, plus a keyed bag of additional values read through a string
 * indexer. CopyFromViewData fills the three backing collections from the matching view data and
 * then swaps in the value dictionary, raising change notices for both the property and the
 * indexer. AddChild routes a child handed over by the framework into a collection by property
 * name. GetChildren and GetTreeGridChildRows list those collections in the same order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /** ViewModel for OrganizationPerformanceChartData. */
    [ViewModel(typeof(OrganizationPerformanceChartDataViewData))]
    public class OrganizationPerformanceChartDataViewModel : ViewModel
    {
        /// <summary>
        /// Replaced as a whole by CopyFromViewData; it may be null, and then the indexer returns
        /// null for every key.
        /// </summary>
        private Dictionary<string, object> _additionalValues;


        /// <summary>
        /// Backing store for Projects; only AddChild and CopyFromViewData change it, so outside
        /// code sees it only through the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<OrganizationPerformanceChartProjectDataViewModel> _projects =
            new ViewModelCollection<OrganizationPerformanceChartProjectDataViewModel>();


        /// <summary>
        /// Holds nested organizations of this same type, so the tree can go as deep as the view
        /// data nests them.
        /// </summary>
        private readonly ViewModelCollection<OrganizationPerformanceChartDataViewModel> _childOrganizations =
            new ViewModelCollection<OrganizationPerformanceChartDataViewModel>();


        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();


        public OrganizationPerformanceChartDataViewModel()
        {
            // The read-only wrappers are built once here, so bindings to Projects and
            // ChildOrganizations keep following later changes to the backing collections.
            Projects = new ReadOnlyObservableCollection<OrganizationPerformanceChartProjectDataViewModel>(_projects);
            ChildOrganizations = new ReadOnlyObservableCollection<OrganizationPerformanceChartDataViewModel>(_childOrganizations);
        }

        public ReadOnlyObservableCollection<OrganizationPerformanceChartProjectDataViewModel> Projects { get; private set; }

        public ReadOnlyObservableCollection<OrganizationPerformanceChartDataViewModel> ChildOrganizations { get; private set; }

        public Dictionary<string, object> AdditionalValues
        {
            get => _additionalValues;
            private set
            {
                // Change is judged by reference: a new dictionary with identical contents still
                // raises both notices, while assigning the same instance again raises none.
                if (ReferenceEquals(_additionalValues, value))
                    return;

                _additionalValues = value;
                FirePropertyChanged(nameof(AdditionalValues));
                // Item[] tells bindings on the indexer, such as this["someKey"], to read again,
                // since any indexed value may have changed with the dictionary.
                FirePropertyChanged($"Item[]");
            }
        }

        /// <summary>
        /// A missing key and a null dictionary both give null, the same result as a key whose
        /// stored value is null.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // Return first current value for the property in any of the current values
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                    return _additionalValues[index];
                // Not a current value
                return null;
            }
        }

        /// <summary>
        /// Unlike Projects, each read wraps the backing collection in a new read-only view over the
        /// same items.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new ReadOnlyObservableCollection<ViewModel>(_additionalChildRows);

        protected override List<ViewModel> GetChildren()
        {
            // Starts from the base list so children the base class tracks stay included; projects,
            // then organizations, then extra rows follow.
            var childList = base.GetChildren();
            childList.AddRange(_projects.Cast<ViewModel>());
            childList.AddRange(_childOrganizations.Cast<ViewModel>());
            childList.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childList;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // A child for Projects or ChildOrganizations of any other type fails its cast with
            // InvalidCastException before it is added; names that match no collection go to the
            // base class.
            if (propertyName == nameof(Projects))
                _projects.Add((OrganizationPerformanceChartProjectDataViewModel)childViewModel);
            else if (propertyName == nameof(ChildOrganizations))
                _childOrganizations.Add((OrganizationPerformanceChartDataViewModel)childViewModel);
            else if (propertyName == nameof(AdditionalChildRows))
                _additionalChildRows.Add(childViewModel);
            else
                base.AddChild(childViewModel, propertyName);

            // Runs after every branch, including the base one, so each child points back to this
            // organization.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (OrganizationPerformanceChartDataViewData)viewData;
            _projects.CopyFromViewDataCollection(this, data.Projects);
            _childOrganizations.CopyFromViewDataCollection(this, data.ChildOrganizations);
            _additionalChildRows.CopyFromViewDataCollection(this, data.AdditionalChildRows);
            // Assigned after the child collections are copied, so the indexer notice comes after
            // the collections have their new contents.
            AdditionalValues = data.AdditionalValues;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An organization without an EntityId observes nothing; child rows are not reported
            // here.
            if (EntityId != null)
                yield return EntityId;
        }

        public List<ViewModel> GetTreeGridChildRows()
        {
            // Unlike GetChildren this starts from an empty list, so only the three collections
            // appear: two projects and one child organization give three rows, with the projects
            // first.
            var childList = new List<ViewModel>();
            childList.AddRange(_projects.Cast<ViewModel>());
            childList.AddRange(_childOrganizations.Cast<ViewModel>());
            childList.AddRange(_additionalChildRows.Cast<ViewModel>());
            return childList;
        }
    }
}
