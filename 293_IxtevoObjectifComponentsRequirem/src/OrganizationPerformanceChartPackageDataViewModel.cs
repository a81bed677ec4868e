/*
 * Represents one package row in a performance chart tree, holding three child lists: requirement
 * rows, nested package rows of this same type (so packages can nest to any depth), and other rows
 * of any view model type. CopyFromViewData fills all three lists from view data, AddChild adds
 * single children by property name, and read-only wrappers expose the lists to bindings. A
 * dictionary of extra column values comes in with the view data and is read by key through the
 * indexer. GetChildren and GetTreeGridChildRows list the children in the same order: requirements,
 * then packages, then additional rows.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>Representerar ett paket i prestationsdiagrammet</summary>
    [ViewModel(typeof(OrganizationPerformanceChartPackageDataViewData))]
    public class OrganizationPerformanceChartPackageDataViewModel : ViewModel
    {
        public OrganizationPerformanceChartPackageDataViewModel()
        {
            // Wrapping the private collections here lets bindings see every later add or removal
            // without being able to change the lists.
            Requirements = new ReadOnlyObservableCollection<OrganizationPerformanceChartRequirementDataViewModel>(_requirements);
            Packages = new ReadOnlyObservableCollection<OrganizationPerformanceChartPackageDataViewModel>(_packages);
        }

        public ReadOnlyObservableCollection<OrganizationPerformanceChartRequirementDataViewModel> Requirements { get; private set; }
        private readonly RiaFramework.RiaViewModel.ViewModelCollection<OrganizationPerformanceChartRequirementDataViewModel> _requirements = new();
        public ReadOnlyObservableCollection<OrganizationPerformanceChartPackageDataViewModel> Packages { get; private set; }
        private readonly RiaFramework.RiaViewModel.ViewModelCollection<OrganizationPerformanceChartPackageDataViewModel> _packages = new();
        /// <summary>
        /// Stays null until view data supplies values, and the indexer returns null while it is.
        /// </summary>
        private Dictionary<string, object>? _additionalValues = null;
        /// <summary>Kolumner</summary>
        public Dictionary<string, object>? AdditionalValues
        {
            get => _additionalValues;
            private set
            {
                // Dictionary does not override Equals, so this compares references: a new
                // dictionary with identical contents still counts as a change and raises both
                // notifications.
                if (!Equals(_additionalValues, value))
                {
                    _additionalValues = value;
                    FirePropertyChanged();
                    // "Item[]" tells indexer bindings that every keyed value may have changed, not
                    // just the dictionary property.
                    FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Gives null both for a missing key and for a missing dictionary, e.g. with {"Score": 5},
        /// this["Score"] yields 5 and this["Other"] yields null.
        /// </summary>
        public object? this[string index] => _additionalValues?.ContainsKey(index) == true ? _additionalValues[index] : null;

        private readonly RiaFramework.RiaViewModel.ViewModelCollection<ViewModel> _additionalChildRows = new();
        /// <summary>
        /// A new wrapper is built on each read, but it wraps the same collection, so its contents
        /// stay current.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows => new(_additionalChildRows);
        /// <summary>
        /// Builds a fresh list on each call, in the same order as GetChildren but without the base
        /// class's children, so callers may change it freely.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows()
        {
            List<ViewModel> children = new();
            children.AddRange(_requirements.Cast<ViewModel>());
            children.AddRange(_packages.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());

            return children;
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_requirements.Cast<ViewModel>());
            children.AddRange(_packages.Cast<ViewModel>());
            children.AddRange(_additionalChildRows.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// The property name picks the target list, and unknown names fall through to the base
        /// class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Requirements")
            {
                _requirements.Add((OrganizationPerformanceChartRequirementDataViewModel)childViewModel);
            }
            else if (propertyName == "Packages")
            {
                _packages.Add((OrganizationPerformanceChartPackageDataViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildRows")
            {
                _additionalChildRows.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after every branch, including the base one, so each added child points back to
            // this package.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            OrganizationPerformanceChartPackageDataViewData myViewData = (OrganizationPerformanceChartPackageDataViewData)viewData;
            // Each collection is synced from its matching view data list, with this model passed
            // as parent.
            _requirements.CopyFromViewDataCollection<OrganizationPerformanceChartRequirementDataViewData>(this, myViewData.Requirements);
            _packages.CopyFromViewDataCollection<OrganizationPerformanceChartPackageDataViewData>(this, myViewData.Packages);
            _additionalChildRows.CopyFromViewDataCollection<ViewData>(this, myViewData.AdditionalChildRows);
            // Assigned last through the setter, so notifications fire only when the view data
            // carries a different dictionary instance.
            AdditionalValues = myViewData.AdditionalValues;
        }

        /// <summary>
        /// Observes only this package's own entity, not the entities of its child rows.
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
